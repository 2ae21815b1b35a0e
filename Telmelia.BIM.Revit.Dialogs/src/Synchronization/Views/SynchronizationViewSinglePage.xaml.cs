/*
 * Code-behind for the SynchronizationViewSinglePage control. Its constructor only calls
 * InitializeComponent to load the markup.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for SynchronizationViewSinglePage.xaml
    /// </summary>
    public partial class SynchronizationViewSinglePage : UserControl
    {
        public SynchronizationViewSinglePage()
        {
            InitializeComponent();
        }
    }
}
