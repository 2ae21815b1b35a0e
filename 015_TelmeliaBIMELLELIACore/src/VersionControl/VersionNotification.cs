namespace Telmelia.BIM.ELLELIA.Core.VersionControl
{
    /// <summary>
    /// Kind of version change reported to listeners, from first setup through commits and moves in
    /// history.
    /// </summary>
    public enum VersionNotification
    {
        Setup,
        Commit,
        JumpForward,
        JumpBackward,
        JumpCurrent
    }
}
