/*
 * Wall section templates keyed by name, with names compared case-insensitively. ApplyFrom stores a
 * Clone of each template, so editing a template in the copy leaves the source's template
 * unchanged.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class WallSectionSettings : ISettings<WallSectionSettings>
    {
        public WallSectionSettings()
        {
        }

        public Dictionary<string, WallSectionTemplateSettings> WallSectionTemplates { get; } = new Dictionary<string, WallSectionTemplateSettings>(StringComparer.InvariantCultureIgnoreCase);

        public void ApplyFrom(WallSectionSettings wallSectionContainer)
        {
            _ = wallSectionContainer ?? throw new ArgumentNullException(nameof(wallSectionContainer));

            WallSectionTemplates.Clear();

            foreach (var template in wallSectionContainer.WallSectionTemplates)
            {
                WallSectionTemplates.Add(template.Key, template.Value.Clone());
            }
        }
    }
}
