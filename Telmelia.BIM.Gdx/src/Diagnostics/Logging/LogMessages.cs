/*
 * Shared prefix strings for log messages; each ends with a colon and a space so callers can append
 * the detail directly.
 */
namespace Telmelia.BIM.Gdx.Diagnostics.Logging
{
    public static class LogMessages
    {
        public const string NewInstance = "New instance: ";
        public const string FinalizeInstance = "Finalized instance: ";
        public const string SuspiciousData = "Suspicious data: ";
        public const string SuspiciousOp = "Suspicious operation: ";
        public const string CriticalOp = "Critical operation: ";
    }
}
