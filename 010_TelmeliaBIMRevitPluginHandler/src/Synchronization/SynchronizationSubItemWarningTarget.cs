namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {

    /// <summary>
    /// Describes the location for the warning assignment.
    /// </summary>
    public enum SynchronizationSubItemWarningTarget {
        /// <summary>
        /// Warning should be stored at the revit instance entry.
        /// </summary>
        RevitInstance,

        /// <summary>
        /// Warning should be stored at the api instance entry.
        /// </summary>
        ApiInstance,

        /// <summary>
        /// Warning should be stored at the action entry.
        /// </summary>
        Actions
    }
}
