/*
 * Fixed text prefixes for diagnostic log messages: instance creation and finalization, suspicious
 * data or operations, and critical operations.
 */
namespace Telmelia.BIM.Gdx.Diagnostics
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
