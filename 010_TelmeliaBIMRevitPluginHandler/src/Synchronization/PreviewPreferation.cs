namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {

    /// <summary>
    /// Preference enumeration for the thumbnails.
    /// </summary>
    public enum PreviewPreferation {

        /// <summary>
        /// Prefer revit thumbnail over logikal.
        /// </summary>
        Revit = 0,

        /// <summary>
        /// Prefer logikal thumbnail over revit.
        /// </summary>
        LogiKal = 1,
    }
}
