/*
 * Code-behind for the synchronization window. Its constructor only loads the XAML markup.
 */
using System.Windows;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for SynchronizationWindowView.xaml
    /// </summary>
    public partial class SynchronizationWindowView : Window
    {
        public SynchronizationWindowView()
        {
            InitializeComponent();
        }
    }
}
