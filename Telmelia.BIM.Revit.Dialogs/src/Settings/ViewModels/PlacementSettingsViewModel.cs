/*
 * View model for the placement group: a single UseMatchPlacement flag, stored directly in the
 * shared EnvironmentSettings, sits alongside three translated labels.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class PlacementSettingsViewModel : PartialSettingsViewModel
    {
        public PlacementSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Platzierung");
        }

        public string PlacementToolText => TranslationSingleton.Instance.Tx("Revit-Element platzieren durch");

        public string InsertText => TranslationSingleton.Instance.Tx("Einfügen-Funktion");

        public string TypeText => TranslationSingleton.Instance.Tx("Typ anpassen-Funktion");

        /// <summary>
        /// Every assignment, even of the current value, writes to EnvironmentSettings and raises
        /// PropertyChanged.
        /// </summary>
        public bool UseMatchPlacement
        {
            get => EnvironmentSettings.UseMatchPlacement;
            set
            {
                EnvironmentSettings.UseMatchPlacement = value;
                OnPropertyChanged(nameof(UseMatchPlacement));
            }
        }
    }
}
