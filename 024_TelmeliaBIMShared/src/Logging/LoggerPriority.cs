namespace Telmelia.BIM.Shared.Logging
{
    /// <summary>
    /// Normal is 0, so an unset priority reads as Normal.
    /// </summary>
    public enum LoggerPriority
    {
        Normal,
        Exception,
        Special // For announcements of major stages such as files being added or opened
    }
}
