/*
 * Mirrors a Logger's entries for a log viewer by subscribing as an observer in the constructor.
 * Notifications change only a private unsorted list, and the bound LogEntries collection is
 * rebuilt, newest TimeStamp first, only when OnCompleted arrives or the entries are cleared. Each
 * rebuild selects the first entry, which pushes its message into LogEntryMessage. Dispose ends the
 * subscription.
 */
using Microsoft.Win32;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.IO;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Shared.Windows.Dialogs.ViewModels
{
	public sealed class LogViewerDialogViewModel : NotifyingObject, IObserver<LogArgument>, IDisposable
	{
		/// <summary>
		/// Entries gathered from notifications, which the view cannot see until UpdatedLogEntries
		/// rebuilds LogEntries.
		/// </summary>
		private readonly List<LogEntry> _logEntriesUnsorted = new();

		public ObservableCollectionRange<LogEntryModel> LogEntries { get; } = new();
		private LogEntryModel _logEntry;
		private readonly Logger _logger;
		private readonly IDisposable _unsubscriber;
		private string _logEntryMessage = string.Empty;
		/// <summary>
		/// The viewer starts on top until the binding turns this off.
		/// </summary>
		private bool _alwaysOnTop = true;

		public LogViewerDialogViewModel(Logger logger)
		{
			_logger = logger ?? throw new ArgumentNullException(paramName: nameof(logger));
			// Keeps the handle returned by Subscribe so that Dispose can end the subscription.
			_unsubscriber = logger.Subscribe(observer: this);
			this.ExportEntries = new RelayCommand(onExecute: this.OnExportEntries);
			this.ClearEntries = new RelayCommand(onExecute: this.OnClearEntries);
		}

		private void OnExportEntries(object sender, EventArgs e)
		{
			const string filter = "xml files (*.xml)|*.xml";
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = filter,
				DefaultExt = "xml",
				FilterIndex = 1,
				RestoreDirectory = true,
				OverwritePrompt = true,
			};

			// A cancelled or closed dialog returns false or null, and both skip the export.
			if (saveFileDialog.ShowDialog().GetValueOrDefault(defaultValue: false) == false)
			{
				return;
			}

			// Exports from the logger itself, not from this view's list, so clearing the viewer
			// does not empty the file.
			LoggerExporter.ExportToFile(filename: saveFileDialog.FileName, logger: _logger);
		}

		private void OnClearEntries(object sender, EventArgs e)
		{
			// Empties only the local copy, while the logger keeps its entries.
			_logEntriesUnsorted.Clear();
			this.UpdatedLogEntries();
		}

		private void UpdatedLogEntries()
		{
			// Sorting by TimeStamp descending turns timestamps 3, 7, 5 into 7, 5, 3, and each
			// entry gets a new LogEntryModel.
			List<LogEntryModel> logEntriesUpdated = _logEntriesUnsorted.OrderByDescending(logEntry => logEntry.TimeStamp).
				Select(logEntry => new LogEntryModel(logEntry)).ToList();

			this.LogEntries.AddRange(items: logEntriesUpdated, true);
			// After a clear this is null, which also resets LogEntryMessage to an empty string.
			this.LogEntry = logEntriesUpdated.FirstOrDefault();
		}

		/// <inheritdoc cref="Shared.Logging.Logger.Subscribe(IObserver{LogArgument})"/>
		public void OnNext(LogArgument value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(paramName: nameof(value));
			}

			// A subscribe argument copies all current entries of the logger it carries, and
			// argument types not listed are ignored.
			switch (value)
			{
				case SubscribedLogArgument subscribedLogArgument:
					_logEntriesUnsorted.AddRange(collection: subscribedLogArgument.Logger.LogEntries);
					break;
				case AddedLogArgument addedLogArgument:
					_logEntriesUnsorted.Add(item: addedLogArgument.AddedLogEntry);
					break;
				case RemovedLogArgument removedLogArgument:
					_logEntriesUnsorted.Remove(item: removedLogArgument.RemovedLogEntry);
					break;
			}
		}

		public LogEntryModel LogEntry
		{
			get => _logEntry;
			set
			{
				_logEntry = value;
				// A null selection passes null here, and the setter stores it as an empty string.
				this.LogEntryMessage = _logEntry?.LogEntry.Message;
				this.OnPropertyChanged(nameof(LogEntry));
			}
		}

		public string LogEntryMessage
		{
			// The getter also maps null to empty, so bindings never see null.
			get => _logEntryMessage ?? string.Empty;
			set
			{
				_logEntryMessage = value ?? string.Empty;
				this.OnPropertyChanged(nameof(LogEntryMessage));
			}
		}

		public bool AlwaysOnTop
		{
			get => _alwaysOnTop;
			set
			{
				_alwaysOnTop = value;
				this.OnPropertyChanged(nameof(AlwaysOnTop));
			}
		}

		public RelayCommand ExportEntries { get; }
		public RelayCommand ClearEntries { get; }

		/// <inheritdoc cref="Shared.Logging.Logger.Subscribe(IObserver{LogArgument})"/>
		public void OnError(Exception error)
		{
			// ignored
		}

		/// <inheritdoc cref="Shared.Logging.Logger.Subscribe(IObserver{LogArgument})"/>
		public void OnCompleted() =>
			this.UpdatedLogEntries();

		public void Dispose() =>
			_unsubscriber?.Dispose();
	}
}
