/*
 * Holds two parameter flags, with shared parameters on and prices off by default. ApplyFrom
 * overwrites both from another instance and throws ArgumentNullException on null.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class ParameterSettings : ISettingsContainer<ParameterSettings>
    {
        public bool UseSharedParameter { get; set; } = true;
        public bool ShowPrices { get; set; }

        public void ApplyFrom(ParameterSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            UseSharedParameter = fromSettings.UseSharedParameter;
            ShowPrices = fromSettings.ShowPrices;
        }
    }
}
