/*
 * View model for floor plan options: two booleans write straight into the shared
 * EnvironmentSettings. The door and window opening angles go through IntegerValueViewModel
 * instances limited to 0–180 degrees. The constructor seeds each angle input from the stored value
 * and only then subscribes a handler, so only accepted later edits reach EnvironmentSettings.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    /// <summary>
    /// Contains floor plan settings.
    /// </summary>
    public sealed class FloorPlanSettingsViewModel : PartialSettingsViewModel
    {
        /// <summary>
        /// Both bounds are inclusive: 0 and 180 are accepted, while 181 or -1 leave the previous
        /// text in place.
        /// </summary>
        private const int MinimumAngleInDegree = 0;
        private const int MaximumAngleInDegree = 180;

        public IntegerValueViewModel DoorOpeningAngleViewModel { get; } = new IntegerValueViewModel(MinimumAngleInDegree, MaximumAngleInDegree);

        public IntegerValueViewModel WindowOpeningAngleViewModel { get; } = new IntegerValueViewModel(MinimumAngleInDegree, MaximumAngleInDegree);

        public FloorPlanSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Grundriss");

            // This runs before the handlers below are attached, so seeding does not write back. A
            // stored value outside 0–180 is rejected and leaves the input empty; a stored 90
            // becomes "90" with Value 90.
            DoorOpeningAngleViewModel.InputValue = environmentSettings.DoorOpeningAngleInDegree.ToString();
            WindowOpeningAngleViewModel.InputValue = environmentSettings.WindowOpeningAngleInDegree.ToString();

            // The event fires only for accepted numbers, so empty, "-" or "+" text never changes
            // the stored angle.
            DoorOpeningAngleViewModel.OnInputValueChangedEventHandler += (sender, inputValue) => { environmentSettings.DoorOpeningAngleInDegree = inputValue; };
            WindowOpeningAngleViewModel.OnInputValueChangedEventHandler += (sender, inputValue) => { environmentSettings.WindowOpeningAngleInDegree = inputValue; };
        }

        public string UseDoorOpeningSymbolsText => TranslationSingleton.Instance.Tx("Tür-Öffnungssymbole anzeigen");

        public string UseWindowOpeningSymbolsText => TranslationSingleton.Instance.Tx("Fenster-Öffnungssymbole anzeigen");

        public string DoorOpeningAngleText => TranslationSingleton.Instance.Tx("Öffnungswinkel der Tür in Grad:");

        public string WindowOpeningAngleText => TranslationSingleton.Instance.Tx("Öffnungswinkel des Fensters in Grad:");

        public bool UseDoorOpeningSymbols
        {
            get => EnvironmentSettings.UseDoorOpeningSymbols;
            set
            {
                EnvironmentSettings.UseDoorOpeningSymbols = value;
                OnPropertyChanged(nameof(UseDoorOpeningSymbols));
            }
        }

        public bool UseWindowOpeningSymbols
        {
            get => EnvironmentSettings.UseWindowOpeningSymbols;
            set
            {
                EnvironmentSettings.UseWindowOpeningSymbols = value;
                OnPropertyChanged(nameof(UseWindowOpeningSymbols));
            }
        }
    }
}
