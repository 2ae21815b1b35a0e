using System;
using Telmelia.BIM.Revit.Core.Settings.Model;

namespace Telmelia.BIM.Revit.Core.Settings
{
    /// <summary>
    /// Root of all add-in options. Each group is created once, is read-only, and is never replaced,
    /// so callers can keep references to the groups.
    /// </summary>
    public sealed class EnvironmentSettings : ISettingsContainer<EnvironmentSettings>
    {
        /// <summary>
        /// Copies values into the existing groups rather than swapping references, so the target
        /// keeps its own group objects. A null source throws before anything changes, but an
        /// exception from a group midway leaves the earlier groups already copied.
        /// </summary>
        public void ApplyFrom(EnvironmentSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.ApiSettings.ApplyFrom(fromSettings.ApiSettings);
            this.SynchronizationSettings.ApplyFrom(fromSettings.SynchronizationSettings);
            this.FamilyHistorySettings.ApplyFrom(fromSettings.FamilyHistorySettings);
            this.SillHeightSettings.ApplyFrom(fromSettings.SillHeightSettings);
            this.CrossSectionSettings.ApplyFrom(fromSettings.CrossSectionSettings);
            this.DetailSettings.ApplyFrom(fromSettings.DetailSettings);
            this.PinElementSettings.ApplyFrom(fromSettings.PinElementSettings);
            this.PlacementSettings.ApplyFrom(fromSettings.PlacementSettings);
            this.ParameterSettings.ApplyFrom(fromSettings.ParameterSettings);
            this.InsertionSymbolSettings.ApplyFrom(fromSettings.InsertionSymbolSettings);
            this.LanguageSettings.ApplyFrom(fromSettings.LanguageSettings);
            this.EmergencySymbolSettings.ApplyFrom(fromSettings.EmergencySymbolSettings);
        }

        public ApiSettings ApiSettings { get; } = new();
        public SynchronizationSettings SynchronizationSettings { get; } = new();
        public FamilyHistorySettings FamilyHistorySettings { get; } = new();
        public SillHeightSettings SillHeightSettings { get; } = new();
        public CrossSectionSettings CrossSectionSettings { get; } = new();
        public DetailSettings DetailSettings { get; } = new();
        public PinElementSettings PinElementSettings { get; } = new();
        public PlacementSettings PlacementSettings { get; } = new();
        public ParameterSettings ParameterSettings { get; } = new();
        public InsertionSymbolSettings InsertionSymbolSettings { get; } = new();
        public LanguageSettings LanguageSettings { get; } = new();
        public EmergencySymbolSettings EmergencySymbolSettings { get; } = new();
    }
}
