/*
 * Code-behind for a WPF user control whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
public partial class RecentFilesView : UserControl
{
    public RecentFilesView() { this.InitializeComponent(); }
}
