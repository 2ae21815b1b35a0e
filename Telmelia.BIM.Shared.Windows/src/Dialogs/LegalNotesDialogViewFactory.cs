using Telmelia.BIM.Shared.Windows.Dialogs.ViewModels;
using Telmelia.BIM.Shared.Windows.Dialogs.Views;
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs
{
    /// <summary>
    ///     Represents the notes dialog factory.
    /// </summary>
    public static class LegalNotesDialogViewFactory
    {
        /// <summary>
        ///     Shows dialog from a view instance.
        /// </summary>
        /// <param name="legalNotesDialogViewData"> Represents the creation data. </param>
        public static bool? ShowDialog ( LegalNotesDialogViewModel legalNotesDialogViewData )
        {
            if ( legalNotesDialogViewData == null )
            {
                // Checked up front so that no window is created for a null model.
                throw new ArgumentNullException ( nameof ( legalNotesDialogViewData ) );
            }

            LegalNotesDialogView view = new LegalNotesDialogView { DataContext = legalNotesDialogViewData };
            // Modal call; returns the dialog result when the window closes.
            return view.ShowDialog ( );
        }
    }
}
