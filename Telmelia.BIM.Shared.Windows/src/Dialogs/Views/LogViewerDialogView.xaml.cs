using Telmelia.BIM.Shared.Windows.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Views
{
	/// <summary>
	/// Interaction logic for LogViewerDialogView.xaml
	/// </summary>
	public partial class LogViewerDialogView : Window
	{
		public LogViewerDialogView() =>
			InitializeComponent();

		/// <summary>
		/// Minimize is disabled once the native window handle exists, which is the earliest point
		/// WindowHelper can act on this window.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			new WindowHelper(window: this).
				DisableMinimize();

			base.OnSourceInitialized(e);
		}

		/// <summary>
		/// Sets the minimum width of all <see cref="GridViewColumnHeader"/> of the log entries list to 100.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="sizeChangedEventArgs"></param>
		private void HandleColumnHeaderSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			if (sender is not GridViewColumnHeader gridViewColumnHeader)
			{
				return;
			}

			// Headers wider than 100 are left alone; only a drag below that is snapped back, so
			// 100 is the floor for every column.
			if (sizeChangedEventArgs.NewSize.Width > 100d)
			{
				return;
			}

			// Marking the event handled and pinning Column.Width keeps the column from shrinking
			// further while the header is dragged.
			sizeChangedEventArgs.Handled = true;
			gridViewColumnHeader.Column.Width = 100;
		}
	}
}
