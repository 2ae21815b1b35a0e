/*
 * View model for the family history group: it reads the distribution name once from
 * EnvironmentInformation to word one label. It exposes two booleans that write directly into the
 * shared EnvironmentSettings before raising PropertyChanged. Both text properties are recomputed
 * through Tx on every read.
 */
using System;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class FamilyHistorySettingsViewModel : PartialSettingsViewModel
    {
        private readonly string _distributionName;

        public FamilyHistorySettingsViewModel(EnvironmentSettings environmentSettings, EnvironmentInformation environmentInformation) : base(environmentSettings)
        {
            // The base constructor has already run at this point, so a null environmentSettings is
            // reported before a null environmentInformation.
            if (environmentInformation == null)
            {
                throw new ArgumentNullException(nameof(environmentInformation));
            }

            GroupTitle = TranslationSingleton.Instance.Tx("Familienverlauf");

            // The name is stored once, so later changes to Distribution do not reach the label
            // text.
            _distributionName = environmentInformation.Distribution;
        }

        public string RemoveDeprecatedFamiliesText => TranslationSingleton.Instance.Tx("Nicht mehr verwendete Familien von #1-Positionen aus dem Revit-Projekt entfernen", _distributionName);

        public bool RemoveDeprecatedFamilies
        {
            get => EnvironmentSettings.RemoveDeprecatedFamilies;
            set
            {
                EnvironmentSettings.RemoveDeprecatedFamilies = value;
                OnPropertyChanged(nameof(RemoveDeprecatedFamilies));
            }
        }

        public string TransferParametersText => TranslationSingleton.Instance.Tx("Versuchen Parameter auf neue Familien zu übertragen");

        public bool TransferParameters
        {
            get => EnvironmentSettings.TransferParameters;
            set
            {
                EnvironmentSettings.TransferParameters = value;
                OnPropertyChanged(nameof(TransferParameters));
            }
        }
    }
}
