using System.Windows.Controls;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Views
{
    /// <summary>
    /// Interaction logic for PreviewView.xaml
    /// </summary>
    public partial class PreviewView : UserControl
    {
        /// <summary>
        /// Only loads the XAML markup; there is no logic here.
        /// </summary>
        public PreviewView()
        {
            InitializeComponent();
        }
    }
}
