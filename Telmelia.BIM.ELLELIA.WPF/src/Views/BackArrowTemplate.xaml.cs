using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for BackArrowTemplate.xaml
/// </summary>
public partial class BackArrowTemplate : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BackArrowTemplate"/> class.
    /// </summary>
    public BackArrowTemplate() => InitializeComponent();
}
