/*
 * Holds whole-number sill heights for windows and doors, 915 and 0 by default. ApplyFrom copies
 * both from another instance, and their order does not matter because they are independent; a null
 * source throws.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class SillHeightSettings : ISettingsContainer<SillHeightSettings>
    {
        public int SillHeightWindows { get; set; } = 915;
        public int SillHeightDoors { get; set; }

        public void ApplyFrom(SillHeightSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            SillHeightDoors = fromSettings.SillHeightDoors;
            SillHeightWindows = fromSettings.SillHeightWindows;
        }
    }
}
