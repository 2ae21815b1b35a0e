using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for SuiteSelectionRightView.xaml.
/// </summary>
public partial class SuiteSelectionRightView : UserControl
{
    /// <summary>
    /// Builds the controls declared in XAML; skipping it leaves the view blank.
    /// </summary>
    public SuiteSelectionRightView() { this.InitializeComponent(); }
}
