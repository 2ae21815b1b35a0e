/*
 * View model for the emergency symbol group: it supplies translated labels as static properties
 * and passes the chosen EmergencySymbol straight through to the shared EnvironmentSettings. It
 * raises PropertyChanged on every assignment, whether or not the value changed.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class EmergencySymbolSettingsViewModel : PartialSettingsViewModel
    {
        public EmergencySymbolSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Rettungszeichen");
        }

        public static string PlacementToolText => TranslationSingleton.Instance.Tx("Es sollen die folgenden Rettungszeichen verwendet werden:");

        public static string NoSymbolDescription => TranslationSingleton.Instance.Tx("Kein Symbol");

        /// <summary>
        /// Tx receives the ISO reference as an extra argument, next to the #1 marker in the text.
        /// Each read calls Tx again.
        /// </summary>
        public static string ArrowDescription => TranslationSingleton.Instance.Tx("Notausgangspfeil #1", "(ISO 7010:E005/E006)");

        public static string EmergencyExitDescription => TranslationSingleton.Instance.Tx("Notausgangssymbol #1", "(ISO 7010:E001/E002)");

        public EmergencySymbol EmergencySymbol
        {
            get => EnvironmentSettings.EmergencySymbol;
            set
            {
                EnvironmentSettings.EmergencySymbol = value;
                OnPropertyChanged(nameof(EmergencySymbol));
            }
        }
    }
}
