/*
 * Code-behind for the account view in the backstage menu; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.BackstageMenu;

/// <summary>
/// Interaktionslogik für AccountView.xaml
/// </summary>
public partial class AccountView : UserControl
{
    public AccountView()
    {
        InitializeComponent();
    }
}
