using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for CustomMessageBoxView.xaml
/// </summary>
public partial class CustomMessageBoxView : ThemedWindow
{
    /// <summary>
    /// Initializes a new instance of the CustomMessageBoxView class.
    /// </summary>
    public CustomMessageBoxView() => InitializeComponent();
}
