using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for MeasuringEditorView.xaml.
/// </summary>
public partial class MeasuringEditorView : ThemedWindow
{
    /// <summary>
    /// Builds the window content declared in XAML; the window is empty otherwise.
    /// </summary>
    public MeasuringEditorView() { this.InitializeComponent(); }
}
