/*
 * Revit entry point that sets up the plugin handler at startup, and at shutdown saves settings and
 * removes the session folder. Startup applies Revit's language, prunes stale installation entries,
 * builds the handler from the remaining ones and publishes it through PluginHandlerSingleton,
 * which the slot commands resolve through. Both methods log any failure, write a crash report
 * without a dialog and return Failed instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Settings;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class RevitPluginApplication : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                if (application == null) { throw new ArgumentNullException(nameof(application)); }
                Autodesk.Revit.ApplicationServices.LanguageType language = application.ControlledApplication.Language;
                RevitTranslator translator = new RevitTranslator();
                translator.Translate(language);
                // Cleaning first means only entries whose configuration file exists are read next.
                RegistryHelper.CleanInstallationRegistryValues();
                var installationRegistryValues = RegistryHelper.GetInstallationRegistryValues();
                PluginHandlerSingleton.SetUp(PluginHandlerFactory.CreateConfigured(application, installationRegistryValues));
                foreach (var pluginRegistration in PluginHandlerSingleton.Instance)
                {
                    // Settings are migrated once. The legacy registry import is tried only when
                    // the current store has nothing for this key, and only a successful import is
                    // written back and its source deleted.
                    if (!pluginRegistration.EnvironmentSettings.Read(pluginRegistration.ConfigurationKey) && RegistrySettingsImporter.TryReadSettings(pluginRegistration.ConfigurationKey, pluginRegistration.EnvironmentSettings))
                    {
                        pluginRegistration.EnvironmentSettings.Write(pluginRegistration.ConfigurationKey);
                        RegistrySettingsImporter.TryDeleteSettings(pluginRegistration.ConfigurationKey);
                    }
                }
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                LoggerSingleton.Instance.AddException(ex);
                PluginHandlerCrashReporter.TryCreateCrashReport(false);
                return Result.Failed;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            try
            {
                if (application == null) { throw new ArgumentNullException(nameof(application)); }
                // If startup failed before SetUp, Instance throws here and the failure goes
                // through the catch below.
                foreach (var pluginRegistration in PluginHandlerSingleton.Instance) {pluginRegistration.EnvironmentSettings.Write(pluginRegistration.ConfigurationKey);}
                PluginHandlerSingleton.TearDown();
                string sessionDirectory = EnvironmentPathManager.GetCurrentPluginSessionDirectory(false);
                // The recursive delete removes the session folder and everything in it.
                if (Directory.Exists(sessionDirectory)) { Directory.Delete(sessionDirectory, true); }
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                LoggerSingleton.Instance.AddException(ex);
                PluginHandlerCrashReporter.TryCreateCrashReport(false);
                return Result.Failed;
            }
        }
    }
}
