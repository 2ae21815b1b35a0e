using Telmelia.BIM.Shared.Windows.Dialogs.ViewModels;
using Telmelia.BIM.Shared.Windows.Dialogs.Views;
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs
{
    /// <summary>
    ///     Represents the info dialog factory.
    /// </summary>
    public static class InfoDialogViewFactory
    {
        /// <summary>
        ///     Shows dialog from a view instance.
        /// </summary>
        /// <param name="viewModel"> Represents the info dialog view model. </param>
        public static bool? ShowDialog ( InfoDialogViewModel viewModel )
        {
            // A null view model throws before any window is created.
            if ( viewModel == null )
            {
                throw new ArgumentNullException ( nameof ( viewModel ) );
            }

            InfoDialogView view = new InfoDialogView { DataContext = viewModel };
            // Blocks until the dialog closes and returns its DialogResult, which is null when the
            // dialog closes without setting it.
            return view.ShowDialog ( );
        }

        /// <summary>
        ///     Creates an info dialog view model.
        /// </summary>
        /// <param name="infoViewModel"> Represents the info view model. </param>
        /// <param name="dialogTitle"> Represents the title of the info dialog. </param>
        /// <param name="legalNotesDialogViewModel"> Represents the legal notes view model. </param>
        /// <returns> An instance of the <see cref="InfoDialogViewModel" /> class. </returns>
        public static InfoDialogViewModel CreateInfoDialogViewModel ( InfoViewModel infoViewModel , string dialogTitle ,
                                                                      LegalNotesDialogViewModel legalNotesDialogViewModel )
        {
            if ( infoViewModel == null )
            {
                throw new ArgumentNullException ( nameof ( infoViewModel ) );
            }

            if ( legalNotesDialogViewModel == null )
            {
                throw new ArgumentNullException ( nameof ( legalNotesDialogViewModel ) );
            }

            // An empty title is rejected as well as a null one.
            if ( String.IsNullOrEmpty ( dialogTitle ) )
            {
                throw new ArgumentException ( "Value cannot be null or empty." , nameof ( dialogTitle ) );
            }

            // Argument order differs from this method's: the title comes first.
            return new InfoDialogViewModel ( dialogTitle , infoViewModel , legalNotesDialogViewModel );
        }
    }
}
