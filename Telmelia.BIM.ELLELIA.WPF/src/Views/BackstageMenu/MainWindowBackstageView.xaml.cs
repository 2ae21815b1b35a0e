/*
 * Code-behind for a DevExpress backstage view control that only loads its XAML.
 */
using System.Windows;
using DevExpress.Xpf.Ribbon;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.BackstageMenu
{
    public partial class MainWindowBackstageView : BackstageViewControl
    {
        public MainWindowBackstageView()
        {
            InitializeComponent();
        }
    }
}
