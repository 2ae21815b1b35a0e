/*
 * Holds two synchronization flags, with master-detail view on and zero-instance handling off by
 * default. ApplyFrom copies both from another instance and throws ArgumentNullException on null,
 * leaving this instance untouched.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class SynchronizationSettings : ISettingsContainer<SynchronizationSettings>
    {
        public bool UseMasterDetailView { get; set; } = true;
        public bool ZeroInstanceElementsToAlternative { get; set; }

        public void ApplyFrom(SynchronizationSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            UseMasterDetailView = fromSettings.UseMasterDetailView;
            ZeroInstanceElementsToAlternative = fromSettings.ZeroInstanceElementsToAlternative;
        }
    }
}
