using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging.IO;
using Telmelia.BIM.Shared.Logging.Extensions;
using Telmelia.BIM.Shared.Logging.Viewer.Models;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Logging.Viewer.ViewModels
{
    /// <summary>
    /// Represents the view model of the <see cref="LogViewer"/>.
    /// </summary>
    /// <seealso cref="Telmelia.BIM.Shared.MVVM.NotifyingObject" />
    public sealed class LogViewerViewModel : NotifyingObject, IObserver<LogArgument>, IDisposable
    {
        /// <summary>
        /// The observed <see cref="Logger"/>, whose entries are displayed and exported.
        /// </summary>
        private readonly Logger _logger;
        
        /// <summary>
        /// The subscription to <see cref="_logger"/>, which is released on <see cref="Dispose"/>.
        /// </summary>
        private readonly IDisposable _unsubscriber;

        /// <summary>
        /// Raw entries collected from the logger; LogEntries is rebuilt from this list on each
        /// update.
        /// </summary>
        private readonly List<LogEntry> _logEntriesUnsorted = new List<LogEntry>();

        /// <summary>
        /// Gets or sets the list of <see cref="LogEntryModel"/>.
        /// </summary>
        public ObservableCollectionRange<LogEntryModel> LogEntries { get; } = new ObservableCollectionRange<LogEntryModel>();

        /// <summary>
        /// The selected <see cref="LogEntryModel"/>.
        /// </summary>
        private LogEntryModel _logEntry;

        /// <summary>
        /// Gets or sets the selected <see cref="LogEntryModel"/>.
        /// </summary>
        public LogEntryModel LogEntry
        {
            get => _logEntry;
            set
            {
                _logEntry = value;
                // Clearing the selection sets the message to empty, because the setter replaces
                // null with an empty string.
                LogEntryMessage = _logEntry?.LogEntry.Message;
                OnPropertyChanged(nameof(LogEntry));
            }
        }
        
        /// <summary>
        /// Stores the message of <see cref="LogEntry"/>.
        /// </summary>
        private string _logEntryMessage = string.Empty;

        /// <summary>
        /// Gets or sets the message of <see cref="LogEntry"/>.
        /// </summary>
        public string LogEntryMessage
        {
            get => _logEntryMessage ?? string.Empty;
            set
            {
                _logEntryMessage = value ?? string.Empty;
                OnPropertyChanged(nameof(LogEntryMessage));
            }
        }
        
        /// <summary>
        /// Stores whether the <see cref="LogViewerView"/> is always on top.
        /// </summary>
        private bool _alwaysOnTop = true;

        /// <summary>
        /// Gets or sets whether <see cref="LogViewerView"/> is always on top.
        /// </summary>
        public bool AlwaysOnTop
        {
            get => _alwaysOnTop;
            set
            {
                _alwaysOnTop = value;
                OnPropertyChanged(nameof(AlwaysOnTop));
            }
        }
        
        /// <summary>
        /// Gets the export <see cref="LogEntries"/>-Command.
        /// </summary>
        public RelayCommand ExportEntries { get; }
        
        /// <summary>
        /// Gets the clear <see cref="LogEntries"/>-Command.
        /// </summary>
        public RelayCommand ClearEntries { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogViewerViewModel"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="logger"/> is <c>null</c>.</exception>
        public LogViewerViewModel(Logger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // Subscribing can call OnNext right away, so _logger is assigned before this line.
            _unsubscriber = logger.Subscribe(this);
            ExportEntries = new RelayCommand(OnExportEntries);
            ClearEntries = new RelayCommand(OnClearEntries);
        }

        /// <summary>
        /// Cimmand, which is invoked using <see cref="ExportEntries"/>.
        /// </summary>
        private void OnExportEntries(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "xml files (*.xml)|*.xml",
                DefaultExt = "xml",
                FilterIndex = 1,
                RestoreDirectory = true,
                OverwritePrompt = true
            };
            
            // Cancelling the dialog, which gives false or null, exports nothing.
            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            LoggerExporter serilizer = new LoggerExporter();
            // The export reads the logger itself, so entries cleared in the viewer are still
            // written.
            serilizer.ExportToFile(saveFileDialog.FileName, _logger);
        }

        /// <summary>
        /// Cimmand, which is invoked using <see cref="ClearEntries"/>.
        /// </summary>
        private void OnClearEntries(object sender, EventArgs e)
        {
            // Only the viewer's copy is cleared; the logger's entries stay, and later
            // notifications add to the emptied list.
            _logEntriesUnsorted.Clear();
            UpdatedLogEntries();
        }

        /// <summary>
        /// Updates the <see cref="LogEntries"/>.
        /// </summary>
        private void UpdatedLogEntries()
        {
            // Newest first by time stamp; the first item becomes the selection, or null when the
            // list is empty.
            List<LogEntryModel> logEntries = _logEntriesUnsorted.OrderByDescending(logEntry => logEntry.TimeStamp).Select(logEntry => new LogEntryModel(logEntry)).ToList();

            // The true argument is passed so the collection is refilled from this list rather than
            // appended to.
            LogEntries.AddRange(logEntries, true);
            LogEntry = logEntries.FirstOrDefault();
        }
        
        #region IObserver-Implementation

        /// <see cref="IObserver{T}.OnNext(T)" />
        public void OnNext(LogArgument value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Notifications only change the raw list; the view is refreshed only by OnCompleted or
            // a clear, and other argument types are ignored.
            switch (value)
            {
                case SubscribedLogArgument subscribed:
                    _logEntriesUnsorted.AddRange(subscribed.Logger.LogEntries);
                    break;
                case AddedLogArgument added:
                    _logEntriesUnsorted.Add(added.AddedLogEntry);
                    break;
                case RemovedLogArgument removed:
                    // Removes only the first entry equal to the given one, and does nothing if
                    // none matches.
                    _logEntriesUnsorted.Remove(removed.RemovedLogEntry);
                    break;
            }
        }
        
        /// <see cref="IObserver{T}.OnError(Exception)" />
        public void OnError(Exception error)
        {
        }
        
        /// <see cref="IObserver{T}.OnCompleted" />
        public void OnCompleted()
        {
            // Every completion notification rebuilds the list and resets the selection to the
            // newest entry.
            UpdatedLogEntries();
        }

        #endregion

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
            // The null check allows Dispose to be called even if the constructor failed before
            // subscribing.
            _unsubscriber?.Dispose();
        }
    }
}
