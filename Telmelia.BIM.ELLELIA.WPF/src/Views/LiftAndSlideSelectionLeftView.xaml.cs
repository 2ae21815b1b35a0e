/*
 * Code-behind for a WPF user control whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
public partial class LiftAndSlideSelectionLeftView : UserControl
{
    public LiftAndSlideSelectionLeftView() { this.InitializeComponent(); }
}
