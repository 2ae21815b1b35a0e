using System;

using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    /// <summary>
    /// Provides <see cref="NotifyingObject"/> apt to configure cross section
    /// generation.
    /// </summary>
    public sealed class SectionSettingsViewModel : NotifyingObject
    {
        /// <summary>
        /// Initializes an instance of a <see cref="SectionSettingsViewModel" />
        /// </summary>
        /// <param name="model">Provides the data to configure every aspect of the import.</param>
        public SectionSettingsViewModel(EnvironmentSettings model)
        {
            // The null check comes first because every line below dereferences the model.
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // Floor plan and detail level both come from CrossSectionSettings, so a model missing
            // that section fails here rather than in a later child.
            FloorPlanSettingsViewData = new FloorPlanSettingsViewModel(model.CrossSectionSettings.FloorPlanSettings);
            DetailLevelSettingsViewData = new DetailLevelSettingsViewModel(model.CrossSectionSettings.DetailLevelSettings);
            // The emergency symbol settings come from the top level of the model, not from
            // CrossSectionSettings like the two panels above.
            EmergencySymbolSettingsViewData =
                new EmergencySymbolSettingsViewModel(model.EmergencySymbolSettings);
        }

        /// <summary>
        /// Exposes <see cref="FloorPlanSettingsViewModel"/> used to configure the floorplan.
        /// </summary>
        /// <value>
        /// Read-only value of a <see cref="FloorPlanSettingsViewModel"/>.
        /// </value>
        public FloorPlanSettingsViewModel FloorPlanSettingsViewData { get; }

        /// <summary>
        /// Exposes <see cref="DetailLevelSettingsViewModel"/> used to configure the scaling of the
        /// cross section.
        /// </summary>
        /// <value>
        /// Read-only value of a <see cref="DetailLevelSettingsViewModel"/>.
        /// </value>
        public DetailLevelSettingsViewModel DetailLevelSettingsViewData { get; }

        /// <summary>
        /// Exposes <see cref="EmergencySymbolSettingsViewModel"/> to configure the emergency symbol.
        /// </summary>
        /// <value>
        /// Read-only value of a <see cref="EmergencySymbolSettingsViewModel"/>.
        /// </value>
        public EmergencySymbolSettingsViewModel EmergencySymbolSettingsViewData { get; }
    }
}
