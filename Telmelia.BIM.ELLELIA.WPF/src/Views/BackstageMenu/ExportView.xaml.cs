/*
 * Code-behind for a backstage user control that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.BackstageMenu
{
    public partial class ExportView : UserControl
    {
        public ExportView()
        {
            InitializeComponent();
        }
    }
}
