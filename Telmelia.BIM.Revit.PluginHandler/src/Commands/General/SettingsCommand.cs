/*
 * Lets the user edit the environment settings in a dialog without changing the live settings until
 * the dialog is confirmed. Execute edits a clone, enables the API and synchronization sections
 * only when the environment configuration offers the API, and shows the automatic login option
 * only when permanent login is available. On confirmation it copies either the edited clone or
 * fresh default settings into the parameter's settings through ApplyFrom. On cancel, the live
 * settings stay unchanged.
 */
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Settings.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.Windows.MVVM;
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class SettingsCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
                throw new ArgumentNullException(nameof(parameter));

            // Editing a clone means a cancelled dialog leaves parameter.EnvironmentSettings
            // exactly as it was.
            var modifiedSettings = (EnvironmentSettings)parameter.EnvironmentSettings.Clone();

            var viewModel = new SettingsViewModel(
                parameter.EnvironmentInformation,
                modifiedSettings);

            viewModel.ApiSettingsViewData.SettingsAvailable = parameter.EnvironmentConfiguration.ApiAvailable;
            viewModel.ApiSettingsViewData.AutomaticApiLoginVisibility = parameter.EnvironmentConfiguration.ApiPermanentLoginAvailable;
            viewModel.SynchronizationSettingsViewData.SettingsAvailable = parameter.EnvironmentConfiguration.ApiAvailable;

            var view = ViewFactory.Create<SettingsView>(viewModel);
            if (!view.ShowDialog(parameter.UiApplication.MainWindowHandle))
                return new ForwardedCommandResult(ResponseResult.Canceled);

            // With ResetSettings set, a new default EnvironmentSettings is applied and the edits
            // in the clone are discarded.
            parameter.EnvironmentSettings.ApplyFrom(viewModel.ResetSettings
                ? new EnvironmentSettings()
                : modifiedSettings);

            return new ForwardedCommandResult(ResponseResult.Successful);
        }

        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            return true;
        }
    }
}
