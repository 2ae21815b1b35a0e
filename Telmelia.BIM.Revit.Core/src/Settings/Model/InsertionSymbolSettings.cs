/*
 * Holds two view flags, with 2D on and 3D off by default. ApplyFrom overwrites both from another
 * instance and throws on null rather than leaving them unchanged.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class InsertionSymbolSettings : ISettingsContainer<InsertionSymbolSettings>
    {
        public bool ShowIn2DView { get; set; } = true;
        public bool ShowIn3DView { get; set; }

        public void ApplyFrom(InsertionSymbolSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            ShowIn2DView = fromSettings.ShowIn2DView;
            ShowIn3DView = fromSettings.ShowIn3DView;
        }
    }
}
