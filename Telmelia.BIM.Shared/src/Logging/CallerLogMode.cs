/*
 * Choices for logging a call when entering or leaving, or never.
 */
namespace Telmelia.BIM.Shared.Logging
{
    public enum CallerLogMode
    {
        None,
        Entering,
        Leaving
    }
}
