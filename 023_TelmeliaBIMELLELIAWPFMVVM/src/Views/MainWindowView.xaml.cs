using System;
using System.Windows.Input;
using DevExpress.Xpf.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
/// <summary>
/// Interaction logic for MainWindowView.xaml.
/// </summary>
public partial class MainWindowView : ThemedWindow
{
  public MainWindowView()
  {
    this.InitializeComponent();
  }

  /// <summary>
  /// Each activation leaves keyboard focus on the window itself, not on a previously focused
  /// control.
  /// </summary>
  private void MainWindowView_OnActivated(object sender, EventArgs e)
  {
    Keyboard.ClearFocus();
    Keyboard.Focus(this);
  }
}
