/*
 * View model for the detail level group: it translates its title and label and maps one boolean
 * directly onto the shared EnvironmentSettings, raising PropertyChanged after each write.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class DetailLevelSettingsViewModel : PartialSettingsViewModel
    {
        public DetailLevelSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Detailgrad");
        }

        public string UseDetailed2DSectionText => TranslationSingleton.Instance.Tx("Detaillierten 2D-Schnitt bei parametrischen 3D-Modellen verwenden");

        public bool UseDetailed2DSection
        {
            // The property is exposed as UseDetailed2DSection, but it reads and writes the stored
            // UseModelSection flag.
            get => EnvironmentSettings.UseModelSection;
            set
            {
                EnvironmentSettings.UseModelSection = value;
                OnPropertyChanged(nameof(UseDetailed2DSection));
            }
        }
    }
}
