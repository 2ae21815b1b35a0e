using System.Windows.Controls;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Views
{
    /// <summary>
    ///     Interaction logic for the legal notes view.
    /// </summary>
    public partial class LegalNotesView : UserControl
    {
        /// <summary>
        ///     Constructs an instance of the <see cref="LegalNotesView" /> class.
        /// </summary>
        public LegalNotesView ( )
        {
            // Loads the markup-defined content of the control.
            InitializeComponent ( );
        }
    }
}
