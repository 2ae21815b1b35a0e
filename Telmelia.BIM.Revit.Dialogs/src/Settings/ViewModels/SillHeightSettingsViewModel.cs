/*
 * View model for the sill height group: default door and window sill heights are entered through
 * two IntegerValueViewModel fields limited to 0–100000. Each field is seeded from
 * EnvironmentSettings and copied back by an event handler whenever an accepted whole number is
 * entered.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class SillHeightSettingsViewModel : PartialSettingsViewModel
    {
        /// <summary>
        /// The bounds are inclusive: 100000 is accepted, while 100001 or any negative number is
        /// rejected and the previous text is kept.
        /// </summary>
        public IntegerValueViewModel SillHeightDoorsViewModel { get; } = new IntegerValueViewModel(0, 100000);

        public IntegerValueViewModel SillHeightWindowsViewModel { get; } = new IntegerValueViewModel(0, 100000);

        public SillHeightSettingsViewModel(EnvironmentSettings environmentSettings) : base(environmentSettings)
        {
            GroupTitle = TranslationSingleton.Instance.Tx("Schwelle/Brüstung");

            // Seeding happens before the handlers are attached, so it does not write back. A
            // stored value above 100000 leaves the field empty.
            SillHeightDoorsViewModel.InputValue = environmentSettings.SillHeightDoors.ToString();
            SillHeightWindowsViewModel.InputValue = environmentSettings.SillHeightWindows.ToString();

            SillHeightDoorsViewModel.OnInputValueChangedEventHandler += (sender, inputValue) => { environmentSettings.SillHeightDoors = inputValue; };
            SillHeightWindowsViewModel.OnInputValueChangedEventHandler += (sender, inputValue) => { environmentSettings.SillHeightWindows = inputValue; };
        }

        public string SillHeightDoorsText => TranslationSingleton.Instance.Tx("Standardhöhe für Türen:");

        public string SillHeightWindowsText => TranslationSingleton.Instance.Tx("Standardhöhe für Fenster:");
    }
}
