using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

/// <summary>   Interaction logic for GroupSelectionLeftView.xaml. </summary>
public partial class GroupSelectionLeftView : UserControl
{
    /// <summary>   Initializes a new instance of the <see cref="GroupSelectionLeftView"/> class. </summary>
    public GroupSelectionLeftView() => InitializeComponent();

}
