using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for placement operation
    /// </summary>
    public sealed class PlacementSettings : ISettings<PlacementSettings>
    {
        /// <summary>
        ///     Gets or sets whether to use place doors to match
        /// </summary>
        public bool UseMatchPlacement { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(PlacementSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Defaults to false, so applying from a freshly constructed instance turns match
            // placement off.
            this.UseMatchPlacement = fromSettings.UseMatchPlacement;
        }
    }
}
