using Telmelia.BIM.Shared.Windows.MVVM;
using System;
using System.Windows;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Views
{
    /// <summary>
    ///     Represents the legal notes dialog view.
    /// </summary>
    public partial class LegalNotesDialogView : Window
    {
        /// <summary>
        ///     Constructs an instance of the <see cref="LegalNotesDialogView" /> class.
        /// </summary>
        public LegalNotesDialogView ( )
        {
            InitializeComponent ( );
        }

        /// <summary>
        ///     Overrides a default implementation of source initialization
        /// </summary>
        /// <param name="e"> Represents a component. </param>
        protected override void OnSourceInitialized ( EventArgs e )
        {
            // The window handle becomes available here, so the minimize and maximize buttons can
            // be removed before the window is first shown.
            new WindowHelper ( this ).DisableMinimizeMaximize ( );
            base.OnSourceInitialized ( e );
        }
    }
}
