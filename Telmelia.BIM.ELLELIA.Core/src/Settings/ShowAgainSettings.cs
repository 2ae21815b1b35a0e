/*
 * Maps string keys to a show-again flag, with keys compared case-insensitively under the invariant
 * culture. ApplyFrom clears the map and re-adds every entry. Both dictionaries use the same
 * comparer, so the source cannot hold keys that collide on Add.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class ShowAgainSettings : ISettings<ShowAgainSettings>
    {
        public ShowAgainSettings()
        {
        }

        public Dictionary<string, bool> ShowAgainStatus { get; } = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

        public void ApplyFrom(ShowAgainSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            ShowAgainStatus.Clear();
            foreach (var status in fromSettings.ShowAgainStatus)
            {
                ShowAgainStatus.Add(status.Key, status.Value);
            }
        }
    }
}
