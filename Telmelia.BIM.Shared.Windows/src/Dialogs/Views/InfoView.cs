using System.Windows.Controls;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Views
{
    /// <summary>
    ///     Interaction logic for the info view.
    /// </summary>
    public partial class InfoView : StackPanel
    {
        /// <summary>
        ///     Constructs an instance of the <see cref="InfoView" /> class.
        /// </summary>
        public InfoView ( )
        {
            // Loads the markup-defined content of the panel.
            InitializeComponent ( );
        }
    }
}
