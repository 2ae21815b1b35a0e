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
        JumpCurrent,

        // The editor's view model reads the notices under these names: a commit adds a step,
        // stepping backward undoes and forward redoes one; Setup and StepCurrent, which refit
        // nothing there, come as Transacted and SteppedForward.
        Transacted = Setup,
        Added = Commit,
        Redone = JumpForward,
        Undone = JumpBackward,
        SteppedForward = JumpCurrent
    }
}
