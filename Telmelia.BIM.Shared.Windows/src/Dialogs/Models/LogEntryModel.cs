/*
 * Wraps a LogEntry with display-ready strings for a log list: a formatted date, the timestamp as
 * text, a short message preview and a priority label. Every value is computed once in the
 * constructor and exposed through get-only properties, so the strings do not follow later changes
 * to the wrapped entry.
 */
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.Extensions;
using System;
using System.IO;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Models
{
    public sealed class LogEntryModel
    {
        public LogEntry LogEntry { get; }
        public string DateTime { get; }
        public string TimeStamp { get; }
        public string MessagePreview { get; }
        public string Priority { get; }

        public LogEntryModel(LogEntry logEntry)
        {
            this.LogEntry = logEntry ?? throw new ArgumentNullException(paramName: nameof(logEntry));
            this.DateTime = logEntry.DateTime.ToString(format: "yyyy-MM-dd HH:mm:ss:ffff");
            this.TimeStamp = logEntry.TimeStamp.ToString();
            using (StringReader reader = new StringReader(s: logEntry.Message))
            {
                // Keeps only the first line and uses a second ReadLine to detect more lines, e.g.
                // "a\nb" gives "a ..." and "a" gives "a".
                this.MessagePreview = (reader.ReadLine() ?? string.Empty) + (reader.ReadLine() == null ? string.Empty : " ...");
            }

            LoggerPriority priority = logEntry.Priority;
            // Values outside the enum's defined members, such as a cast integer, show as Unknown
            // instead of going through the display extension.
            this.Priority = Enum.IsDefined(enumType: priority.GetType(), value: priority) ? priority.AsDisplaybleString() : "Unknown";
        }

        public override string ToString() =>
            this.LogEntry.ToString();
    }
}
