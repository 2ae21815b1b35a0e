/*
 * View model for the synchronization group: it stores the distribution name at construction and
 * builds a translated sentence with it. It exposes ZeroInstanceElementsToAlternative, which writes
 * directly to the shared EnvironmentSettings and raises PropertyChanged.
 */
using System;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class SynchronizationSettingsViewModel : PartialSettingsViewModel
    {
        private readonly string _distributionName;

        public SynchronizationSettingsViewModel(EnvironmentSettings environmentSettings, EnvironmentInformation environmentInformation) : base(environmentSettings)
        {
            // Checked after the base constructor, which has already rejected a null
            // environmentSettings.
            if (environmentInformation == null)
            {
                throw new ArgumentNullException(nameof(environmentInformation));
            }

            GroupTitle = TranslationSingleton.Instance.Tx("Synchronisation");

            _distributionName = environmentInformation.Distribution;
        }

        /// <summary>
        /// The distribution name is passed twice, matching the #1 and #2 markers in the text.
        /// </summary>
        public string ZeroInstanceText => TranslationSingleton.Instance.Tx("Wenn im Revit-Projekt alle Familieninstanzen einer #1-Position entfernt wurden, soll die #2-Position", _distributionName, _distributionName);

        /// <summary>
        /// This text and the next one continue the ZeroInstanceText sentence.
        /// </summary>
        public string ZeroInstanceAlternativeText => TranslationSingleton.Instance.Tx("in eine Alternativ-Position umgewandelt werden.");

        public string ZeroInstanceDeleteText => TranslationSingleton.Instance.Tx("gelöscht werden.");

        public bool ZeroInstanceElementsToAlternative
        {
            get => EnvironmentSettings.ZeroInstanceElementsToAlternative;
            set
            {
                EnvironmentSettings.ZeroInstanceElementsToAlternative = value;
                OnPropertyChanged(nameof(ZeroInstanceElementsToAlternative));
            }
        }
    }
}
