/*
 * Holds one placement flag that is false by default. ApplyFrom copies it from another instance and
 * throws ArgumentNullException on null.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class PlacementSettings : ISettingsContainer<PlacementSettings>
    {
        public bool UseMatchPlacement { get; set; }

        public void ApplyFrom(PlacementSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            UseMatchPlacement = fromSettings.UseMatchPlacement;
        }
    }
}
