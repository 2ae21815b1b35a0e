/*
 * Holds one log record that never changes after construction: logger id, message, priority,
 * wall-clock time and a raw tick count. Because nothing changes, ToString builds its text once and
 * returns the cached string afterwards.
 */
using System;

namespace Telmelia.BIM.Shared.Logging
{
    public sealed class LogEntry
    {
        private string _toString;

        public LogEntry(string loggerId, string message, LoggerPriority priority, DateTime dateTime, long timeStamp)
        {
            LoggerId = loggerId ?? throw new ArgumentNullException(nameof(loggerId));
            Message = message ?? throw new ArgumentNullException(nameof(message));
            Priority = priority;
            DateTime = dateTime;
            TimeStamp = timeStamp;
        }

        public string LoggerId { get; }

        public string Message { get; }

        public LoggerPriority Priority { get; }

        public DateTime DateTime { get; }

        public long TimeStamp { get; }

        public override string ToString()
        {
            // For id "7" and message "x" this gives "[Id:7] [Time:… HH:mm:ss:ffff] x", with four
            // fractional digits after a colon.
            return _toString ?? (_toString = $"[Id:{LoggerId}] [Time:{DateTime:yyyy-MM-dd HH:mm:ss:ffff}] {Message}");
        }
    }
}
