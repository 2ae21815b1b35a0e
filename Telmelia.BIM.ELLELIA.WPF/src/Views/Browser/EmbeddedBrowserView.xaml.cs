/*
 * Code-behind for the sign-in window whose WebView EmbeddedBrowser drives.
 */
using System.Windows;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Browser;

public partial class EmbeddedBrowserView : Window
{
    public EmbeddedBrowserView()
    {
        InitializeComponent();
    }
}
