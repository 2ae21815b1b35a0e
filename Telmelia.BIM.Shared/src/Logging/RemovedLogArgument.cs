/*
 * Carries an entry that a Logger has just dropped from its list to its observers; a null entry is
 * rejected.
 */
using System;

namespace Telmelia.BIM.Shared.Logging
{
    public sealed class RemovedLogArgument : LogArgument
    {
        public LogEntry RemovedLogEntry { get; }

        public RemovedLogArgument(Logger logger, LogEntry removedLogEntry)
            : base(logger)
        {
            RemovedLogEntry = removedLogEntry ?? throw new ArgumentNullException(nameof(removedLogEntry));
        }
    }
}
