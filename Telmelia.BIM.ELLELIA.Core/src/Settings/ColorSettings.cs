/*
 * Holds the color choices: an optional lock value and four color groups (base and insertion, each
 * inside and outside). ApplyFrom copies the lock value and passes each group to that group's own
 * ApplyFrom. The group instances owned by this object are therefore updated in place and never
 * replaced, so any reference to a group stays attached to this object.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class ColorSettings : ISettings<ColorSettings>
    {
        public ColorSettings()
        {
        }

        public int? ColorLock { get; set; }

        public ColorSubSettings BaseColorInside { get; } = new ColorSubSettings();

        public ColorSubSettings BaseColorOutside { get; } = new ColorSubSettings();

        public ColorSubSettings InsertionColorInside { get; } = new ColorSubSettings();

        public ColorSubSettings InsertionColorOutside { get; } = new ColorSubSettings();

        public void ApplyFrom(ColorSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            ColorLock = fromSettings.ColorLock;

            BaseColorInside.ApplyFrom(fromSettings.BaseColorInside);
            BaseColorOutside.ApplyFrom(fromSettings.BaseColorOutside);
            InsertionColorInside.ApplyFrom(fromSettings.InsertionColorInside);
            InsertionColorOutside.ApplyFrom(fromSettings.InsertionColorOutside);
        }
    }
}
