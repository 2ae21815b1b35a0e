/*
 * Holds one pinning flag that defaults to true. ApplyFrom copies it from another instance and
 * throws ArgumentNullException on null.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class PinElementSettings : ISettingsContainer<PinElementSettings>
    {
        public bool IsPinned { get; set; } = true;

        public void ApplyFrom(PinElementSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            IsPinned = fromSettings.IsPinned;
        }
    }
}
