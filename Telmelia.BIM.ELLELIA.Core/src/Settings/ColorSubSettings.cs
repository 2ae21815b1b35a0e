/*
 * One color entry made of a hex string, a display name and an optional type code. ApplyFrom copies
 * all three values from another instance, nulls included.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class ColorSubSettings : ISettings<ColorSubSettings>
    {
        public ColorSubSettings()
        {
        }

        public string ColorHex { get; set; }

        public string ColorDisplayName { get; set; }

        public int? ColorType { get; set; }

        public void ApplyFrom(ColorSubSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            ColorHex = fromSettings.ColorHex;
            ColorDisplayName = fromSettings.ColorDisplayName;
            ColorType = fromSettings.ColorType;
        }
    }
}
