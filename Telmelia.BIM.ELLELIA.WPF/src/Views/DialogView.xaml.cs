using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for DialogView.xaml.
/// </summary>
public partial class DialogView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DialogView"/> class.
    /// </summary>
    public DialogView() => InitializeComponent();
}
