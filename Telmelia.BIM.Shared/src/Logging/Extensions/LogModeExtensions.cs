/*
 * Turns the four named LogMode values into their member names through nameof. An unnamed value,
 * for example a cast integer or combined bits, reaches the default branch and throws
 * ArgumentOutOfRangeException instead of producing text.
 */
using System;

namespace Telmelia.BIM.Shared.Logging.Extensions {
    public static class LogModeExtensions {
        public static string AsDisplaybleString(this LogMode logMode) {
            switch(logMode) {
                case LogMode.None:
                    return nameof(LogMode.None);

                case LogMode.Debug:
                    return nameof(LogMode.Debug);

                case LogMode.Trace:
                    return nameof(LogMode.Trace);

                case LogMode.Console:
                    return nameof(LogMode.Console);

                default:
                    throw new ArgumentOutOfRangeException(nameof(logMode), logMode, null);
            }
        }
    }
}
