using System;
using System.ComponentModel;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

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

  // Hands the closing event to the view model's Closing command, which cancels it while the close is refused.
  private void MainWindowView_OnClosing(object sender, CancelEventArgs e) => (DataContext as MainWindowViewModel)?.Closing.Execute(e);
}
