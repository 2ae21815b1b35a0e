using System;

namespace Telmelia.BIM.Gdx.Graph.Core
{
    /// <summary>
    /// A Flags enum, so both modes can be combined.
    /// </summary>
    [Flags]
    public enum ObserverNotificationMode
    {
        /// <summary>
        /// All observers will be notified.
        /// </summary>
        Notify = 1,

        /// <summary>
        /// Observer will not be notified and children will just redirect to their parents.
        /// </summary>
        RedirectToParent = 1 << 1
    }
}
