using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for LiftAndSlideTemplateControlView.xaml
/// </summary>
public partial class LiftAndSlideTemplateControlView : UserControl
{
    /// <summary>
    /// Builds the template control's XAML tree; without it nothing renders.
    /// </summary>
    public LiftAndSlideTemplateControlView() { this.InitializeComponent(); }
}
