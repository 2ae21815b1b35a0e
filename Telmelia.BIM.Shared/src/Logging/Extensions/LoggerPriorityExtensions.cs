/*
 * Gives the member name of each named LoggerPriority value as display text, built with nameof.
 * Values outside the three named members throw ArgumentOutOfRangeException, so callers such as the
 * XML exporter fail on them rather than writing a number.
 */
using System;

namespace Telmelia.BIM.Shared.Logging.Extensions {
    public static class LoggerPriorityExtensions {
        public static string AsDisplaybleString(this LoggerPriority loggerPriority) {
            switch(loggerPriority) {
                case LoggerPriority.Normal:
                    return nameof(LoggerPriority.Normal);

                case LoggerPriority.Exception:
                    return nameof(LoggerPriority.Exception);

                case LoggerPriority.Special:
                    return nameof(LoggerPriority.Special);

                default:
                    throw new ArgumentOutOfRangeException(nameof(loggerPriority), loggerPriority, null);
            }
        }
    }
}
