namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {

    /// <summary>
    /// Describes what should happen with elements.
    /// </summary>
    public enum ElevationInstanceTask {

        /// <summary>
        /// Nothing should happen.
        /// </summary>
        UnsetInstance = 0,

        /// <summary>
        /// Sets a existing link to the element.
        /// </summary>
        SetInstance = 1,

        /// <summary>
        /// Adds a new instance into Revit.
        /// </summary>
        AddInstance = 2,
    }
}
