/*
 * Lets the user edit the environment settings in a modal settings dialog and writes the result
 * back only when the dialog is confirmed. The dialog works on a clone, so cancelling leaves
 * parameter.EnvironmentSettings unchanged. On confirmation, either the edited clone or a newly
 * constructed EnvironmentSettings is applied to the live object.
 */
using System;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Settings.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General {
    /// <summary>
    /// Forwarded command which changes <see cref="EnvironmentSettings"/>.
    /// </summary>
    public sealed class SettingsCommand : IForwardedCommand {

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException"><paramref name="parameter"/> is <c>null</c>.</exception>
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter) {
            if (parameter == null) {
                throw new ArgumentNullException(nameof(parameter));
            }

            var clonedEnvironmentSettings = (EnvironmentSettings)parameter.EnvironmentSettings.Clone();

            //First we assign the data
            var settingsViewModel = new SettingsViewModel(parameter.EnvironmentInformation, clonedEnvironmentSettings);
            // API availability from the configuration gates both the API section and the
            // synchronization section, and the permanent-login option is shown only when the
            // configuration allows it.
            settingsViewModel.GeneralSettingsViewModel.ApiSettingsViewData.SettingsAvailable = parameter.EnvironmentConfiguration.ApiAvailable;
            settingsViewModel.GeneralSettingsViewModel.ApiSettingsViewData.AutomaticApiLoginVisibility =
                parameter.EnvironmentConfiguration.ApiPermanentLoginAvailable;
            settingsViewModel.GeneralSettingsViewModel.SynchronizationSettingsViewData.SettingsAvailable = parameter.EnvironmentConfiguration.ApiAvailable;

            var settingsView = ViewFactory.Create<SettingsView>(settingsViewModel);

            var successful = ((System.Windows.Window)settingsView).ShowDialog(parameter.UiApplication.MainWindowHandle);

            // A dialog closed without confirming returns Cancelled before ApplyFrom runs, so the
            // clone's edits are dropped.
            if (!successful) {
                return new ForwardedCommandResult(Result.Cancelled);
            }

            // We apply the changes to the environment
            parameter.EnvironmentSettings.ApplyFrom(settingsViewModel.ResetSettings ? new EnvironmentSettings() : clonedEnvironmentSettings);

            return new ForwardedCommandResult(Result.Succeeded);
        }

        /// <inheritdoc />
        public bool IsCommandAvailable(ForwardedCommandParameter parameter) => true;
    }
}
