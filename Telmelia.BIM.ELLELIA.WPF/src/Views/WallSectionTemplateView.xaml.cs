/*
 * Code-behind for a DevExpress themed window that only loads its XAML.
 */
using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views
{
    public partial class WallSectionTemplateView : ThemedWindow
    {
        public WallSectionTemplateView()
        {
            InitializeComponent();
        }
    }
}
