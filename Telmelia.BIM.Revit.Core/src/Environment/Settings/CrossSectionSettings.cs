using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for cross section operation
    /// </summary>
    public sealed class CrossSectionSettings : ISettings<CrossSectionSettings>
    {
        /// <summary>
        ///     Gets detail level settings
        /// </summary>
        public DetailLevelSettings DetailLevelSettings { get; } = new DetailLevelSettings();

        /// <summary>
        ///     Gets callout settings
        /// </summary>
        public CalloutSettings CalloutSettings { get; } = new CalloutSettings();

        /// <summary>
        ///     Gets floor plan settings
        /// </summary>
        public FloorPlanSettings FloorPlanSettings { get; } = new FloorPlanSettings();

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(CrossSectionSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Each child is copied into its existing get-only instance. A null child in the source
            // throws from that child's ApplyFrom after the earlier children were already applied.
            this.DetailLevelSettings.ApplyFrom(fromSettings.DetailLevelSettings);
            this.FloorPlanSettings.ApplyFrom(fromSettings.FloorPlanSettings);
            this.CalloutSettings.ApplyFrom(fromSettings.CalloutSettings);
        }
    }
}
