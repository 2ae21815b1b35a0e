using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for GridSizeControlView.xaml
/// </summary>
public partial class GridSizeControlView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GridSizeControlView"/> class.
    /// </summary>
    public GridSizeControlView() => InitializeComponent();
}
