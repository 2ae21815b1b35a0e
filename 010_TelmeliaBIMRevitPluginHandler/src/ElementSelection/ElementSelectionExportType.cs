namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection {

    /// <summary>
    /// Specified a type for external scripts
    /// </summary>
    public enum ElementSelectionExportType {

        /// <summary>
        /// Registers the elements to export them later.
        /// </summary>
        Export = 0,

        /// <summary>
        /// Registers the elements to edit them directly in Revit.
        /// </summary>
        Edit = 1,
    }
}
