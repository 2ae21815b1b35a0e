/*
 * Wraps sections of one EnvironmentSettings model into six child view models for the general
 * settings page. All six are created once in the constructor and exposed through read-only
 * properties.
 */
using System;

using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
	public sealed class GeneralSettingsViewModel : NotifyingObject
    {
        public GeneralSettingsViewModel(EnvironmentSettings model, EnvironmentInformation environmentInformation)
        {
            // Nulls are rejected up front; otherwise reading model.ApiSettings below would fail
            // with a NullReferenceException instead of naming the argument.
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (environmentInformation == null) throw new ArgumentNullException(nameof(environmentInformation));

            // Only the API, synchronization and family history view models receive
            // environmentInformation; the remaining three are built from their settings sections
            // alone.
            ApiSettingsViewData = new ApiSettingsViewModel(model.ApiSettings, environmentInformation);
            SynchronizationSettingsViewData = new SynchronizationSettingsViewModel(model.SynchronizationSettings, environmentInformation);
            FamilyHistorySettingsViewData = new FamilyHistorySettingsViewModel(model.FamilyHistorySettings, environmentInformation);
            PinnedSettingsViewData = new PinSettingsViewModel(model.PinElementSettings);
            PlacementSettingsViewData = new PlacementSettingsViewModel(model.PlacementSettings);
            SillHeightSettingsViewData = new SillHeightSettingsViewModel(model.SillHeightSettings);
        }

        /// <summary>
        /// These get-only properties are assigned once in the constructor, so bindings see the same
        /// child instances for this object's lifetime.
        /// </summary>
        public ApiSettingsViewModel ApiSettingsViewData { get; }

        public SynchronizationSettingsViewModel SynchronizationSettingsViewData { get; }

        public FamilyHistorySettingsViewModel FamilyHistorySettingsViewData { get; }

        public PinSettingsViewModel PinnedSettingsViewData { get; }

        public PlacementSettingsViewModel PlacementSettingsViewData { get; }

        public SillHeightSettingsViewModel SillHeightSettingsViewData { get; }
    }
}
