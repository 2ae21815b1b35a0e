/*
 * Keeps a list of recent file entries. ApplyFrom clears the owned list and appends the source's
 * entries in order, so the two instances do not share one list afterwards.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class FileSettings : ISettings<FileSettings>
    {
        public FileSettings()
        {
        }

        public List<string> RecentFiles { get; } = new List<string>();

        public void ApplyFrom(FileSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            RecentFiles.Clear();
            RecentFiles.AddRange(fromSettings.RecentFiles);
        }
    }
}
