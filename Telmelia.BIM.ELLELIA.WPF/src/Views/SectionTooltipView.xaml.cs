/*
 * Code-behind for a WPF Popup subclass whose constructor only loads its XAML content.
 */
using System.Windows.Controls.Primitives;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
public partial class SectionTooltipView : Popup
{
  public SectionTooltipView()
  {
    this.InitializeComponent();
  }
}
