namespace Telmelia.BIM.Shared.Logging
{
    /// <summary>
    /// Normal is 0, so an unset priority reads as Normal.
    /// </summary>
    public enum LoggerPriority
    {
        Normal,
        Exception,
        Special, // For announcements of major stages such as files being added or opened

        // Names the callers use for the same three priorities
        None = Normal,
        Low = Normal,
        Debug = Normal,
        Info = Normal,
        Information = Normal,
        Standard = Normal,
        Error = Exception,
        Fatal = Exception,
        High = Special
    }
}
