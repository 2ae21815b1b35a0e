/*
 * Holds the DEBUG symbol name used by LogRepository's Conditional attribute.
 */
namespace Telmelia.BIM.Gdx.Diagnostics
{
    public static class ConditionalValues
    {
        public const string DebugFlag = "DEBUG";
    }
}
