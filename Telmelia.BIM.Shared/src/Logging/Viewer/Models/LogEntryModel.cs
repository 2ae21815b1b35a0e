using System;
using System.IO;
using Telmelia.BIM.Shared.Logging.Extensions;

namespace Telmelia.BIM.Shared.Logging.Viewer.Models
{
    /// <summary>
    /// Represents a model for the <see cref="LogViewer"/> to display a <see cref="LogEntry" />.
    /// </summary>
    public sealed class LogEntryModel
    {
        /// <summary>
        /// Gets a reference to the <see cref="LogEntry" />, which is represented by this model.
        /// </summary>
        public LogEntry LogEntry { get; }

        /// <summary>
        /// Gets the date and time of when the <see cref="LogEntry"/> was being created.
        /// </summary>
        public string DateTime { get; }
        
        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        public string TimeStamp { get; }
        
        /// <summary>
        /// Gets the preview for the message.
        /// </summary>
        public string MessagePreview { get; }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        public string Priority { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntryModel"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="logEntry"/> is <c>null</c>.</exception>
        public LogEntryModel(LogEntry logEntry)
        {
            LogEntry = logEntry ?? throw new ArgumentNullException(nameof(logEntry));

            // Four fraction digits give ten-thousandths of a second, e.g. "2020-01-02
            // 03:04:05:1234".
            DateTime = logEntry.DateTime.ToString("yyyy-MM-dd HH:mm:ss:ffff");
            TimeStamp = logEntry.TimeStamp.ToString();

            using (StringReader reader = new StringReader(logEntry.Message))
            {
                // Shows only the first line of the message and adds " ..." when a second line
                // exists, e.g. "a\nb" becomes "a ...".
                MessagePreview = (reader.ReadLine() ?? string.Empty) + (reader.ReadLine() == null ? string.Empty : " ...");
            }

            LoggerPriority loggerPriority = logEntry.Priority;
            // A priority value outside the enum's named members shows "Unknown" instead of a
            // number.
            Priority = Enum.IsDefined(loggerPriority.GetType(), loggerPriority) ? loggerPriority.AsDisplaybleString() : "Unknown";
        }

        /// <see cref="LogEntry.ToString"/>
        public override string ToString()
        {
            return LogEntry.ToString();
        }
    }
}
