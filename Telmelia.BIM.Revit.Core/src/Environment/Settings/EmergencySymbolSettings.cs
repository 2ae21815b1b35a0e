using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for emergency symbol selection
    /// </summary>
    public sealed class EmergencySymbolSettings : ISettings<EmergencySymbolSettings>
    {
        /// <summary>
        ///     Gets or sets the emergency symbol selection
        /// </summary>
        public EmergencySymbolSettingsSelection SymbolSelection { get; set; } =
            EmergencySymbolSettingsSelection.EmergencySymbols;

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(EmergencySymbolSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Defaults to EmergencySymbols. An undefined enum value is copied as is, since no
            // validation happens here.
            this.SymbolSelection = fromSettings.SymbolSelection;
        }
    }
}
