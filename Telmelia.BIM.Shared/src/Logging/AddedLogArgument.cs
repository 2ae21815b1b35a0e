/*
 * Carries the entry a Logger has just stored to its observers, along with that Logger; a null
 * entry is rejected.
 */
using System;

namespace Telmelia.BIM.Shared.Logging
{
    public sealed class AddedLogArgument : LogArgument
    {
        public LogEntry AddedLogEntry { get; }

        public AddedLogArgument(Logger logger, LogEntry addedLogEntry)
            : base(logger)
        {
            AddedLogEntry = addedLogEntry ?? throw new ArgumentNullException(nameof(addedLogEntry));
        }
    }
}
