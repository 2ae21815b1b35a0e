using System.Windows;
using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
public partial class SystemSelectionWindowView : ThemedWindow
{
    /// <summary>
    /// Builds the window content declared in XAML; the window is empty otherwise.
    /// </summary>
    public SystemSelectionWindowView() { this.InitializeComponent(); }
}
