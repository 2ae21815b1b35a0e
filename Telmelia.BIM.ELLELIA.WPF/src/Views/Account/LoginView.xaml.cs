/*
 * Code-behind for the login window, a DevExpress themed window whose constructor only loads its
 * XAML-defined layout.
 */
using System.Windows.Controls;

using DevExpress.Xpf.Core;

using Microsoft.Web.WebView2.Core;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Account
{
    /// <summary>
    /// Interaktionslogik für LoginView.xaml
    /// </summary>
    public partial class LoginView : ThemedWindow
    {
        #region Constructors

        public LoginView()
        {
            // Loads the markup; named XAML elements are null until this runs.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
