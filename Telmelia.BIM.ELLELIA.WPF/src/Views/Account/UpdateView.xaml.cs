/*
 * Code-behind for the update window, a themed window that only loads its XAML.
 */
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Account
{
    using DevExpress.Xpf.Core;

    public partial class UpdateView : ThemedWindow
    {
        #region Constructors

        public UpdateView()
        {
            // Must run before any named XAML element is accessed.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
