using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Windows.Dialogs.ViewModels;
using Telmelia.BIM.Shared.Windows.Dialogs.Views;
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs
{
    /// <summary>
    ///     Represents the log viewer dialog view factory.
    /// </summary>
    public static class LogViewerDialogViewFactory
    {
        /// <summary>
        ///     Shows dialog from a view instance.
        /// </summary>
        /// <param name="logger"> Represents the logger. </param>
        public static bool? ShowDialog ( Logger logger )
        {
            if ( logger == null )
            {
                throw new ArgumentNullException ( nameof ( logger ) );
            }

            // The view model belongs to the view and is disposed when the view closes.
            return CreateView ( logger ).ShowDialog();
        }

        /// <summary>
        ///     Creates the log viewer dialog view.
        /// </summary>
        /// <param name="logger"> Represents the logger. </param>
        private static LogViewerDialogView CreateView ( Logger logger )
        {
            LogViewerDialogViewModel viewModel = new LogViewerDialogViewModel ( logger );
            LogViewerDialogView view = new LogViewerDialogView { DataContext = viewModel };
            // Closing can fire more than once if a close is cancelled, so the model is set to null
            // after the first dispose to keep it from being disposed twice.
            view.Closing += ( sender , args ) =>
                            {
                                viewModel?.Dispose ( );
                                viewModel = null;
                            };
            return view;
        }
    }
}
