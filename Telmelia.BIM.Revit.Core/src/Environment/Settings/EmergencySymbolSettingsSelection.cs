namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    /// Displays the groups of variants there are for <see cref="ElevationModels.EmergencySymbolType"/>.
    /// </summary>
    public enum EmergencySymbolSettingsSelection
    {
        /// <summary>
        /// No selection.
        /// </summary>
        None = 0,

        /// <summary>
        /// Arrows.
        /// </summary>
        ArrowSymbols = 1,

        /// <summary>
        /// Exits.
        /// </summary>
        EmergencySymbols = 2
    }
}
