using System;
using Telmelia.BIM.Shared.Dialogs.ViewModels;
using Telmelia.BIM.Shared.Dialogs.Views;

namespace Telmelia.BIM.Shared.Dialogs
{
    /// <summary>
    /// Represents the <see cref="InfoDialogView"/>. This class cannot be inherited.
    /// </summary>
    public static class InfoDialogViewFactory
    {
        /// <summary>
        /// Shows the <see cref="InfoDialogView" /> with a specified <see cref="InfoDialogViewModel" />. A <see cref="LegalNotesDialogViewModel" /> must be given as well.
        /// </summary>
        /// <returns>Returns a <see cref="Nullable{Boolean}" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="viewModel" /> is <c>null</c> .
        /// <paramref name="legalNotesDialogViewData" /> is <c>null</c> .
        /// </exception>
        public static bool? ShowDialog(InfoDialogViewModel viewModel, LegalNotesDialogViewModel legalNotesDialogViewData)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            // This view model is required but never passed to the view shown here.
            if (legalNotesDialogViewData == null)
            {
                throw new ArgumentNullException(nameof(legalNotesDialogViewData));
            }

            // Only the info view model becomes the DataContext of the dialog.
            return new InfoDialogView {DataContext = viewModel}.ShowDialog();
        }

        /// <summary>
        /// This method creates a new instance of <see cref="InfoDialogViewModel"/> that can be passed to the <see cref="InfoDialogViewFactory.ShowDialog"/> method.
        /// </summary>
        /// <param name="infoViewModel">The ViewModel for the <see cref="InfoViewModel"/>.</param>
        /// <param name="dialogTitle">Title of the dialog window.</param>
        /// <param name="legalNotesDialogViewModel">The ViewModel for the <see cref="LegalNotesDialogViewModel"/>.</param>
        public static InfoDialogViewModel CreateInfoDialogViewModel(InfoViewModel infoViewModel, string dialogTitle, LegalNotesDialogViewModel legalNotesDialogViewModel)
        {
            if (infoViewModel == null)
            {
                throw new ArgumentNullException(nameof(infoViewModel));
            }

            if (legalNotesDialogViewModel == null)
            {
                throw new ArgumentNullException(nameof(legalNotesDialogViewModel));
            }

            // An empty title is rejected as well as a null one, so the dialog always gets a title.
            if (string.IsNullOrEmpty(dialogTitle))
            {
                throw new ArgumentException($"Value cannot be null or empty.", nameof(dialogTitle));
            }
            
            return new InfoDialogViewModel(dialogTitle, infoViewModel, legalNotesDialogViewModel);
        }
    }
}
