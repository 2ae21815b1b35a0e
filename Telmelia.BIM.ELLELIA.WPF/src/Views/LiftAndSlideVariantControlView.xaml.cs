using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for LiftAndSlideVariantControlView.xaml
/// </summary>
public partial class LiftAndSlideVariantControlView : UserControl
{
    /// <summary>
    /// Loads the XAML markup; named elements are unavailable until it returns.
    /// </summary>
    public LiftAndSlideVariantControlView() { this.InitializeComponent(); }
}
