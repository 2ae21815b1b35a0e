/*
 * View model for the insertion symbol group, pairing translated labels with two independent
 * booleans for 2D and 3D display. Each setter writes into the shared EnvironmentSettings and then
 * raises PropertyChanged, without checking whether the value changed.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    /// <summary>
    /// Contains insertion symbol settings.
    /// </summary>
    public sealed class InsertionSymbolSettingsViewModel : PartialSettingsViewModel
    {
        public InsertionSymbolSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Einsatzsymbole");
        }

        public string InsertionSymbolShow2DText => TranslationSingleton.Instance.Tx("In 2D-Ansichten darstellen");

        public string InsertionSymbolShow3DText => TranslationSingleton.Instance.Tx("In 3D-Ansichten darstellen");

        /// <summary>
        /// Exposed as InsertionSymbolShow2D but stored in ShowInsertionSymbol2D; the 3D property
        /// follows the same mapping.
        /// </summary>
        public bool InsertionSymbolShow2D
        {
            get => EnvironmentSettings.ShowInsertionSymbol2D;
            set
            {
                EnvironmentSettings.ShowInsertionSymbol2D = value;
                OnPropertyChanged(nameof(InsertionSymbolShow2D));
            }
        }

        public bool InsertionSymbolShow3D
        {
            get => EnvironmentSettings.ShowInsertionSymbol3D;
            set
            {
                EnvironmentSettings.ShowInsertionSymbol3D = value;
                OnPropertyChanged(nameof(InsertionSymbolShow3D));
            }
        }
    }
}
