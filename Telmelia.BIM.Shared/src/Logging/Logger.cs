/*
 * Keeps a bounded, ordered list of log entries and reports every change to subscribers.
 * AddException and AddCaller format text and hand it to AddMessage, which stamps it with
 * wall-clock time and a Stopwatch tick, stores it, trims the oldest entries to fit Capacity, then
 * echoes it to the chosen log modes. Each stored or dropped entry is announced through the shared
 * ObserverManager, and OnCompleted follows every time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Telmelia.BIM.Shared.Logging.Extensions;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.Shared.Logging
{
    /// <summary>
    /// An observable logger implementation that is based on <see cref="IObservable{T}"/>.
    /// Available subscription types are: <see cref="AddedLogArgument"/> or <see cref="RemovedLogArgument"/>.
    /// </summary>
    public sealed class Logger : IEnumerable<LogEntry>, IObservable<LogArgument>
    {
        private readonly List<LogEntry> _logEntries = new List<LogEntry>();
        /// <summary>
        /// The default keeps 250 entries, so the 251st AddMessage drops the entry at index 0.
        /// </summary>
        private int _capacity = 250;

        public HashSet<LogMode> LogModes { get; } = new HashSet<LogMode>();

        private readonly ObserverManager<LogArgument> _observerManager = new ObserverManager<LogArgument>();

        public Logger(string loggerId)
        {
            Name = loggerId ?? throw new ArgumentNullException(nameof(loggerId));
        }

        public string Name { get; }

        /// <summary>
        /// Lowering the limit trims from the front, oldest first. With 5 entries and Capacity set
        /// to 2, index 0 is removed three times, and each removal raises a RemovedLogArgument. Zero
        /// empties the list, and a negative value throws before anything changes.
        /// </summary>
        public int Capacity
        {
            get => _capacity;
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException(nameof(value), value, null);

                _capacity = value;
                while (_logEntries.Count > _capacity)
                {
                    RemoveEntry(0);
                }
            }
        }

        public IReadOnlyList<LogEntry> LogEntries => _logEntries;

        public int LogEntryCount => _logEntries.Count;

        /// <summary>
        /// Null or empty text becomes an empty message, so LogEntry's null check never fires here.
        /// At Capacity zero the entry is neither stored nor announced, but it is still echoed to
        /// the log modes and returned.
        /// </summary>
        public LogEntry AddMessage(string message, LoggerPriority priority = LoggerPriority.Normal)
        {
            if (string.IsNullOrEmpty(message)) message = string.Empty;

            var entry = new LogEntry(Name, message, priority, DateTime.Now, Stopwatch.GetTimestamp());
            switch (_capacity)
            {
                case var i when i > 0:
                    AddEntry(entry);
                    break;
            }

            // This runs after the add so the new entry is already in the list. At 250 of 250, an
            // add gives 251 and one removal follows, so observers see Added before Removed.
            while (_logEntries.Count > _capacity)
            {
                RemoveEntry(0);
            }

            foreach (var logMode in LogModes)
            {
                switch (logMode)
                {
                    case LogMode.Trace:
                        Trace.WriteLine(entry.ToString());
                        break;
                    case LogMode.Console:
                        var consoleMessage = entry.ToString();
                        // When output goes to a file or pipe, line breaks become spaces so that
                        // each entry takes a single line.
                        if (Console.IsOutputRedirected)
                            consoleMessage = consoleMessage.Replace(Environment.NewLine, " ");
                        Console.WriteLine(consoleMessage);
                        break;
                    case LogMode.Debug:
                        break;
                }
            }

            return entry;
        }

        /// <summary>
        /// Walks the InnerException chain from outermost to innermost and writes type name,
        /// message, HResult and stack trace for each, with blank lines between blocks. A null
        /// exception adds no block and ends in the fallback text.
        /// </summary>
        public LogEntry AddException(Exception exception)
        {
            var currentException = exception;
            var pendingExceptions = new HashSet<Exception>();
            var builder = new StringBuilder();

            while (currentException != null)
            {
                // The walk stops when an exception appears a second time, so a chain that loops
                // back cannot run forever.
                if (!pendingExceptions.Add(currentException)) break;

                if (builder.Length > 0)
                {
                    builder.Append(Environment.NewLine);
                    builder.Append(Environment.NewLine);
                    builder.Append(Environment.NewLine);
                }

                builder.Append(currentException.GetType().Name + ":" + Environment.NewLine + (currentException.Message ?? string.Empty));
                builder.Append(Environment.NewLine);
                builder.Append(Environment.NewLine);
                builder.Append($"{nameof(Exception.HResult)}:{Environment.NewLine}{currentException.HResult}");
                builder.Append(Environment.NewLine);
                builder.Append(Environment.NewLine);
                builder.Append("StackTrace:" + Environment.NewLine + (currentException.StackTrace ?? string.Empty));

                currentException = currentException.InnerException;
            }

            if (builder.Length == 0)
            {
                builder.Append("Unable to log exception.");
            }

            return AddMessage(builder.ToString(), LoggerPriority.Exception);
        }

        /// <summary>
        /// The compiler fills in member, file and line of the call site; a missing value prints as
        /// {NULL}.
        /// </summary>
        public LogEntry AddCaller(
            CallerLogMode callerLogMode = CallerLogMode.None,
            [CallerMemberName] string memberName = null,
            [CallerFilePath] string sourceFilePath = null,
            [CallerLineNumber] int? sourceLineNumber = null
        )
        {
            var builder = new StringBuilder();
            builder.Append("Caller logging (" + callerLogMode.AsDisplaybleString() + ")");
            builder.Append(Environment.NewLine);
            builder.Append("Member name: " + (memberName ?? "{NULL}"));
            builder.Append(Environment.NewLine);
            builder.Append("Source file path: " + (sourceFilePath ?? "{NULL}"));
            builder.Append(Environment.NewLine);
            builder.Append("Source line number: " + (sourceLineNumber?.ToString() ?? "{NULL}"));

            return AddMessage(builder.ToString(), LoggerPriority.Normal);
        }

        /// <summary>
        /// The entry is added before observers are notified, so LogEntries already contains it
        /// inside OnNext.
        /// </summary>
        private void AddEntry(LogEntry logEntry)
        {
            _logEntries.Add(logEntry);
            _observerManager.OnNext(new AddedLogArgument(this, logEntry));
            _observerManager.OnCompleted();
        }

        /// <summary>
        /// The entry is read before removal so the RemovedLogArgument can carry it.
        /// </summary>
        private void RemoveEntry(int index)
        {
            var logEntry = _logEntries[index];
            _logEntries.RemoveAt(index);
            _observerManager.OnNext(new RemovedLogArgument(this, logEntry));
            _observerManager.OnCompleted();
        }

        public IEnumerator<LogEntry> GetEnumerator()
        {
            return _logEntries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Only the newcomer gets this greeting, because it is sent before registration and earlier
        /// observers never see it.
        /// </summary>
        public IDisposable Subscribe(IObserver<LogArgument> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));

            observer.OnNext(new SubscribedLogArgument(this));
            observer.OnCompleted();

            return _observerManager.Subscribe(observer);
        }
    }
}
