/*
 * Backs the settings dialog: it builds one section view model per settings group, all sharing the
 * same EnvironmentSettings instance, and tracks the active tab and the dialog outcome. Edits in
 * any section are written into that shared object right away. The Reset, Apply and Cancel buttons
 * only set ResetSettings and DialogResult. Tab switching arrives through ClickedTabCommand with a
 * SettingsTab parameter.
 */
using System;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Dialogs.Settings.Enums;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels
{
    public sealed class SettingsViewModel : NotifyingObject
    {
        /// <summary>
        /// True only after a confirmed reset; Apply and Cancel both clear it.
        /// </summary>
        private bool _resetSettings;
        /// <summary>
        /// Null until one of the three buttons completes; true for Reset or Apply, false for
        /// Cancel.
        /// </summary>
        private bool? _dialogResult;
        private SettingsTab _settingsTab = SettingsTab.General;

        public SettingsViewModel(EnvironmentInformation environmentInformation, EnvironmentSettings environmentSettings)
        {
            // Both arguments are checked up front, before any handler is attached or any section
            // is created.
            if (environmentInformation == null)
            {
                throw new ArgumentNullException(nameof(environmentInformation));
            }

            if (environmentSettings == null)
            {
                throw new ArgumentNullException(nameof(environmentSettings));
            }

            // Reset, Apply and Cancel come from property initializers that run before this
            // constructor body, so their Clicked commands already exist here.
            Reset.Clicked.OnExecute += (sender, args) =>
            {
                // If the confirmation is declined, neither ResetSettings nor DialogResult changes.
                if (!EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Wollen Sie die Einstellungen zurücksetzen?"), true))
                {
                    return;
                }

                // ResetSettings is set before DialogResult, so anything reacting to the
                // DialogResult change already sees the reset request.
                ResetSettings = true;
                DialogResult = true;
            };

            Apply.Clicked.OnExecute += (sender, args) =>
            {
                ResetSettings = false;
                DialogResult = true;
            };
            Cancel.Clicked.OnExecute += (sender, args) =>
            {
                ResetSettings = false;
                DialogResult = false;
            };

            ClickedTabCommand = new RelayCommand(OnClickedTab);

            // Every section receives the same environmentSettings object; only the API,
            // synchronization and family history sections also get environmentInformation.
            ApiSettingsViewData = new ApiSettingsViewModel(environmentSettings, environmentInformation);
            SynchronizationSettingsViewData = new SynchronizationSettingsViewModel(environmentSettings, environmentInformation);
            FamilyHistorySettingsViewData = new FamilyHistorySettingsViewModel(environmentSettings, environmentInformation);
            PinnedSettingsViewData = new PinSettingsViewModel(environmentSettings);
            PlacementSettingsViewData = new PlacementSettingsViewModel(environmentSettings);
            SillHeightSettingsViewData = new SillHeightSettingsViewModel(environmentSettings);
            ModelGenerationSettingsViewData = new ModelGenerationSettingsViewModel(environmentSettings);
            InsertionSymbolSettingsViewData = new InsertionSymbolSettingsViewModel(environmentSettings);
            CalloutSettingsViewData = new CalloutSettingsViewModel(environmentSettings);
            FloorPlanSettingsViewData = new FloorPlanSettingsViewModel(environmentSettings);
            DetailLevelSettingsViewData = new DetailLevelSettingsViewModel(environmentSettings);
            EmergencySymbolSettingsViewData = new EmergencySymbolSettingsViewModel(environmentSettings);
        }

        /// <summary>
        /// Any invocation whose arguments are not ExecuteRelayCommandEventArgs carrying a
        /// SettingsTab is ignored, leaving the current tab unchanged.
        /// </summary>
        private void OnClickedTab(object sender, EventArgs e)
        {
            if (e is ExecuteRelayCommandEventArgs eventArgs
               && eventArgs.Parameter is SettingsTab tab)
            {
                SettingsTab = tab;
            }
        }

        public ButtonViewModel Reset { get; } = ButtonViewModel.CreateReset(true);

        public ButtonViewModel Apply { get; } = ButtonViewModel.CreateApply(true);

        public ButtonViewModel Cancel { get; } = ButtonViewModel.CreateCancel(true);

        public ApiSettingsViewModel ApiSettingsViewData { get; }

        public SynchronizationSettingsViewModel SynchronizationSettingsViewData { get; }

        public FamilyHistorySettingsViewModel FamilyHistorySettingsViewData { get; }

        public PinSettingsViewModel PinnedSettingsViewData { get; }

        public PlacementSettingsViewModel PlacementSettingsViewData { get; }

        public SillHeightSettingsViewModel SillHeightSettingsViewData { get; }

        public ModelGenerationSettingsViewModel ModelGenerationSettingsViewData { get; }

        public InsertionSymbolSettingsViewModel InsertionSymbolSettingsViewData { get; }

        public CalloutSettingsViewModel CalloutSettingsViewData { get; }

        public FloorPlanSettingsViewModel FloorPlanSettingsViewData { get; }

        public DetailLevelSettingsViewModel DetailLevelSettingsViewData { get; }

        public EmergencySymbolSettingsViewModel EmergencySymbolSettingsViewData { get; }

        /// <summary>
        /// The setters here do not compare with the old value, so every assignment raises
        /// PropertyChanged.
        /// </summary>
        public bool ResetSettings
        {
            get => _resetSettings;
            set
            {
                _resetSettings = value;
                OnPropertyChanged(nameof(ResetSettings));
            }
        }

        public bool? DialogResult {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        public SettingsTab SettingsTab
        {
            get => _settingsTab;
            set
            {
                _settingsTab = value;
                OnPropertyChanged(nameof(SettingsTab));
            }
        }

        /// <summary>
        /// Title and header texts are translated again on each read.
        /// </summary>
        public string TitleText => TranslationSingleton.Instance.Tx("Einstellungen");

        public string HeaderGeneralText => TranslationSingleton.Instance.Tx("Allgemein");

        public string HeaderImportText => TranslationSingleton.Instance.Tx("Import");

        public string HeaderSectionText => TranslationSingleton.Instance.Tx("Schnitt");

        public RelayCommand ClickedTabCommand { get; }
    }
}
