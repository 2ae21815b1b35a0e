namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {

    /// <summary>
    /// Contains the current state of a finished part of the synchronizer.
    /// </summary>
    public enum SynchronizationControllerResultType {
        /// <summary>
        /// The synchronization failed.
        /// </summary>
        Failed,

        /// <summary>
        /// The synchronization was cancelled by the user.
        /// </summary>
        Cancelled,

        /// <summary>
        /// The synchronization succeeded.
        /// </summary>
        Succeeded
    }
}
