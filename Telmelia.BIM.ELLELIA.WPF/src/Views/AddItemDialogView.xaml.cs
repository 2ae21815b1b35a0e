using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>
/// Interaction logic for AddItemDialogView.xaml
/// </summary>
public partial class AddItemDialogView : ThemedWindow
{
    /// <summary>
    /// Initializes a new instance of the AddItemDialogView class.
    /// </summary>
    public AddItemDialogView() => InitializeComponent();
}
