using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for ElevationInformationView.
/// </summary>
public partial class ElevationInformationView : ThemedWindow
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ElevationInformationView"/> class.
    /// </summary>
    public ElevationInformationView() => InitializeComponent();
}
