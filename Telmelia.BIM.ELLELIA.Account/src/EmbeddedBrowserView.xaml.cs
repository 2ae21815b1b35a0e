using System.Windows;

namespace Telmelia.BIM.ELLELIA.Account
{
    /// <summary>
    /// Interaction logic for EmbeddedBrowserView.xaml
    /// </summary>
    public partial class EmbeddedBrowserView : Window
    {
        /// <summary>
        /// Code-behind only builds the named WebView element; LoginView wires all behaviour from
        /// outside.
        /// </summary>
        public EmbeddedBrowserView()
        {
            InitializeComponent();
        }
    }
}
