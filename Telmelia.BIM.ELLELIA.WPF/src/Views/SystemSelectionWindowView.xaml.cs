using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
public partial class SystemSelectionWindowView : ThemedWindow
{
    /// <summary>
    /// Builds the window content declared in XAML; the window is empty otherwise.
    /// </summary>
    public SystemSelectionWindowView() { this.InitializeComponent(); }

    // Hands the mouse button event to the view model's MouseDownCommand, which reads its button.
    private void OnMouseDown(object sender, MouseButtonEventArgs e) => (DataContext as SystemSelectionWindowViewModel)?.MouseDownCommand.Execute(e);
}
