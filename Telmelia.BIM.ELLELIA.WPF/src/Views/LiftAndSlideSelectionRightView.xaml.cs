using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for LiftAndSlideSelectionRightView.xaml
/// </summary>
public partial class LiftAndSlideSelectionRightView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; nothing in the view exists before this call.
    /// </summary>
    public LiftAndSlideSelectionRightView() { this.InitializeComponent(); }
}
