/*
 * View model for the 3D model group: it offers translated labels for model type, level of detail
 * and hardware import. It maps ImportModelType, UseHighLevelOfDetailModel and ImportHardware
 * one-to-one onto the shared EnvironmentSettings, raising PropertyChanged after each write.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class ModelGenerationSettingsViewModel : PartialSettingsViewModel
    {
        public ModelGenerationSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("3D Modell");
        }

        public string TypText => TranslationSingleton.Instance.Tx("Typ");

        public string ParametricGenerationText => TranslationSingleton.Instance.Tx("Parametrisch (empfohlen)");

        /// <summary>
        /// Returned as a fixed literal, not passed through Tx, so it reads the same in every
        /// language.
        /// </summary>
        public string DirectShapeGenerationText => "DirectShape";

        public string TesselatedGenerationText => TranslationSingleton.Instance.Tx("Tesseliert");

        public string LevelOfDetailText => TranslationSingleton.Instance.Tx("Detaillierungsgrad");

        public string DetailFineText => TranslationSingleton.Instance.Tx("Fein");

        public string DetailCoarseText => TranslationSingleton.Instance.Tx("Grob");

        public string ImportHardwareText => TranslationSingleton.Instance.Tx("Beschläge importieren");

        /// <summary>
        /// Any ImportModelType value is stored as given; there is no range check here.
        /// </summary>
        public ImportModelType ImportModelType
        {
            get => EnvironmentSettings.ImportModelType;
            set
            {
                EnvironmentSettings.ImportModelType = value;
                OnPropertyChanged(nameof(ImportModelType));
            }
        }

        public bool UseHighLevelOfDetailModel
        {
            get => EnvironmentSettings.UseHighLevelOfDetailModel;
            set
            {
                EnvironmentSettings.UseHighLevelOfDetailModel = value;
                OnPropertyChanged(nameof(UseHighLevelOfDetailModel));
            }
        }

        public bool ImportHardware
        {
            get => EnvironmentSettings.ImportHardware;
            set
            {
                EnvironmentSettings.ImportHardware = value;
                OnPropertyChanged(nameof(ImportHardware));
            }
        }
    }
}
