/*
 * Code-behind for a DevExpress ribbon control that only loads its XAML.
 */
using DevExpress.Xpf.Ribbon;
using System.Windows;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Ribbon
{
    public partial class RibbonView : RibbonControl
    {
        public RibbonView()
        {
            InitializeComponent();
        }
    }
}
