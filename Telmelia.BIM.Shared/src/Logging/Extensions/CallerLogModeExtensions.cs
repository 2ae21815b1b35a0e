/*
 * Converts each named CallerLogMode value to its member name, taken from nameof so the text
 * follows the member at compile time. Any other value, such as an integer cast to the enum, throws
 * ArgumentOutOfRangeException.
 */
using System;

namespace Telmelia.BIM.Shared.Logging.Extensions {
    public static class CallerLogModeExtensions {
        public static string AsDisplaybleString(this CallerLogMode callerLogMode) {
            switch(callerLogMode) {
                case CallerLogMode.None:
                    return nameof(CallerLogMode.None);

                case CallerLogMode.Entering:
                    return nameof(CallerLogMode.Entering);

                case CallerLogMode.Leaving:
                    return nameof(CallerLogMode.Leaving);

                default:
                    throw new ArgumentOutOfRangeException(nameof(callerLogMode), callerLogMode, null);
            }
        }
    }
}
