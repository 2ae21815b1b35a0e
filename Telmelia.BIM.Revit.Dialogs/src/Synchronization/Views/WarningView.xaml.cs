using System.Windows.Controls;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for WarningView.xaml
    /// </summary>
    public partial class WarningView : UserControl
    {
        /// <summary>
        /// Only loads the XAML markup; there is no logic here.
        /// </summary>
        public WarningView()
        {
            InitializeComponent();
        }
    }
}
