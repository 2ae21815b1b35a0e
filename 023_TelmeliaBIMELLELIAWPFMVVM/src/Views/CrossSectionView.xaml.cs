using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for CrossSectionView.xaml.
/// </summary>
public partial class CrossSectionView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CrossSectionView"/> class.
    /// </summary>
    public CrossSectionView() => InitializeComponent();
}
