/*
 * View model for the pin group: it supplies a translated label and tooltip and passes the
 * PinElements flag straight to the shared EnvironmentSettings. It raises PropertyChanged on every
 * set.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class PinSettingsViewModel : PartialSettingsViewModel
    {
        public PinSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Sperre");
        }

        public string PinnSettingsEnableText => TranslationSingleton.Instance.Tx("Revit-Elemente beim Importieren automatisch sperren");

        /// <summary>
        /// Like the other text properties, this one calls Tx on every read rather than caching the
        /// result.
        /// </summary>
        public string PinnToolTipText => TranslationSingleton.Instance.Tx("Legt fest ob Elemente gesperrt oder entsperrt importiert werden.");

        public bool PinElements
        {
            get => EnvironmentSettings.PinElements;
            set
            {
                EnvironmentSettings.PinElements = value;
                OnPropertyChanged(nameof(PinElements));
            }
        }
    }
}
