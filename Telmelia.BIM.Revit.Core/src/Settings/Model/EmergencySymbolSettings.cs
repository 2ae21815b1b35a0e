/*
 * Holds the chosen emergency symbol selection, defaulting to EmergencySymbols, and copies it from
 * another instance through ApplyFrom.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class EmergencySymbolSettings : ISettingsContainer<EmergencySymbolSettings>
    {
        #region Properties

        public EmergencySymbolSettingsSelection SymbolSelection { get; set; } = EmergencySymbolSettingsSelection.EmergencySymbols;

        #endregion Properties

        #region Methods

        public void ApplyFrom(EmergencySymbolSettings fromSettings)
        {
            if (fromSettings == null)
            {
                // A null source throws, leaving the current selection unchanged.
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.SymbolSelection = fromSettings.SymbolSelection;
        }

        #endregion Methods
    }
}
