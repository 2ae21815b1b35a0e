/*
 * Code-behind for the log viewer window: once the native window exists it strips the minimize box
 * from the window style, and it stops any list column from being narrowed below 100 units.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Telmelia.BIM.Shared.MVVM.Controller;
using Telmelia.BIM.Shared.Windows;

namespace Telmelia.BIM.Shared.Logging.Viewer.Views
{
    /// <summary>
    /// Interaction logic for LogViewerView.xaml
    /// </summary>
    public partial class LogViewerView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogViewerView"/> class.
        /// </summary>
        public LogViewerView()
        {
            InitializeComponent();
        }

        /// <see cref="Window.OnSourceInitialized" />
        protected override void OnSourceInitialized(EventArgs e)
        {
            // Done here because the native handle exists by now; the helper clears the minimize
            // bit in the window's GWL_STYLE value.
            var windowHelper = new WindowHelper(this);
            windowHelper.DisableMinimize();
            
            base.OnSourceInitialized(e);
        }

        private void HandleColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (!(sender is GridViewColumnHeader columnHeader))
            {
                return;
            }

            // A drag to 80 sets the column back to 100.
            if (sizeChangedEventArgs.NewSize.Width <= 100d)
            {
                sizeChangedEventArgs.Handled = true;
                columnHeader.Column.Width = 100d;
            }
        }
    }
}
