using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for SuiteSelectionLeftView.xaml
/// </summary>
public partial class SuiteSelectionLeftView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; without this call the view renders empty.
    /// </summary>
    public SuiteSelectionLeftView() { this.InitializeComponent(); }
}
