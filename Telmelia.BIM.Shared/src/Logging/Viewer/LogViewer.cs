using System;
using Telmelia.BIM.Shared.Logging.Viewer.ViewModels;
using Telmelia.BIM.Shared.Logging.Viewer.Views;

namespace Telmelia.BIM.Shared.Logging.Viewer
{
    /// <summary>
    /// Represents the <see cref="LogViewer"/>. This class cannot be inherited.
    /// </summary>
    public static class LogViewer
    {
        /// <summary>
        /// Creates and shows a <see cref="LogViewerView"/>.
        /// </summary>
        /// <returns>Returns a <see cref="Nullable{Boolean}"/> whether the view is valid. Otherwise <c>null</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="logger"/> is <c>null</c>.</exception>
        public static bool? ShowDialog(Logger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
            
            // The view model is disposed when the window closes, which ends its subscription to
            // the logger.
            return CreateView(logger).ShowDialog();
        }

        /// <summary>
        /// Creates a new <see cref="LogViewerView"/> with a specified <paramref name="logger"/>.
        /// </summary>
        /// <returns>Returns a <see cref="LogViewerView"/>.</returns>
        private static LogViewerView CreateView(Logger logger)
        {
            LogViewerViewModel viewModel = new LogViewerViewModel(logger);
            LogViewerView view = new LogViewerView { DataContext = viewModel };
            
            view.Closing += (sender, args) =>
            {
                // Setting the captured variable to null makes a second Closing event skip the
                // dispose.
                viewModel?.Dispose();
                viewModel = null;
            };
            
            return view;
        }
    }
}
