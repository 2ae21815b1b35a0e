/*
 * Code-behind for the SynchronizationViewMasterDetail control. Its constructor only calls
 * InitializeComponent to load the markup.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for SynchronizationViewMasterDetail.xaml
    /// </summary>
    public partial class SynchronizationViewMasterDetail : UserControl
    {
        public SynchronizationViewMasterDetail()
        {
            InitializeComponent();
        }
    }
}
