/*
 * Opens the legal-notes window modally, with the given view model as its data context, and hands
 * back the window's nullable dialog result.
 */
using System;

using Telmelia.BIM.Shared.Dialogs.ViewModels;
using Telmelia.BIM.Shared.Dialogs.Views;

namespace Telmelia.BIM.Shared.Dialogs
{
    public static class LegalNotesDialogViewFactory
    {
        // ShowDialog
        public static bool? ShowDialog(LegalNotesDialogViewModel legalNotesDialogViewData)
        {
            if (legalNotesDialogViewData == null) throw new ArgumentNullException(nameof(legalNotesDialogViewData));

            LegalNotesDialogView view = new LegalNotesDialogView
            {
                DataContext = legalNotesDialogViewData
            };

            // Blocks until the window closes.
            return view.ShowDialog();
        }
    }
}
