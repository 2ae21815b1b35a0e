/*
 * Named wall section template entry that pairs a display name with its template settings. Both are
 * required and fixed after construction.
 */
using System;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    /// <summary>
    /// Derives from NotifyingObject but never raises a change itself, because both of its members
    /// are get-only.
    /// </summary>
    public sealed class WallSectionItem : NotifyingObject
    {
        public WallSectionItem(string wallSectionName, WallSectionTemplateSettings wallSectionConfiguration)
        {
            WallSectionName = wallSectionName ?? throw new ArgumentNullException(nameof(wallSectionName));
            WallSectionConfiguration = wallSectionConfiguration ?? throw new ArgumentNullException(nameof(wallSectionConfiguration));
        }

        public string WallSectionName { get; }

        public WallSectionTemplateSettings WallSectionConfiguration { get; }
    }

}
