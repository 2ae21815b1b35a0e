using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for ColorSelectionControlView.xaml
/// </summary>
public partial class ColorSelectionControlView : ThemedWindow
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorSelectionControlView"/> class.
    /// </summary>
    public ColorSelectionControlView() => InitializeComponent();
}
