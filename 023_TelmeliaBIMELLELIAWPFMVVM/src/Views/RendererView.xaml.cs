using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for RendererView.xaml.
/// </summary>
public partial class RendererView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; named elements stay null until it runs.
    /// </summary>
    public RendererView() { this.InitializeComponent(); }
}
