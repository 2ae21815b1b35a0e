/*
 * Revit entry point for the plugin handler. Startup sets up logging and translations for Revit's
 * UI language, prunes and reads the registry list of installations, and builds the ribbon through
 * PluginHandlerFactory. It then publishes the handler in PluginHandlerSingleton and loads each
 * plugin's environment settings. Shutdown saves those settings, tears the singleton down and
 * deletes the session directory. Both methods catch every exception, log it, write a crash report
 * without a dialog and return Failed.
 */
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Telmelia.BIM.Revit.Core.Environment;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class RevitPluginApplication : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                if (application == null)
                {
                    throw new ArgumentNullException(nameof(application));
                }

                // Set before anything else can log during startup.
                LoggerSingleton.Instance.Capacity = 500;

                CultureInfo currentCultureInfo = LanguageTypeConverter.ToCultureInfo(application.ControlledApplication.Language);
                TranslationSingleton.Setup();
                TranslationSingleton.ApplyLanguage(currentCultureInfo);

                // Cleaning before reading means only GUID-named entries pointing at existing files
                // reach the factory. The factory's missing-file check then fires only if a file
                // disappears in between.
                RegistryHelper.CleanInstallationRegistryValues();
                IDictionary<Guid, string> installationRegistryValues = RegistryHelper.GetInstallationRegistryValues();
                PluginHandler pluginHandler = PluginHandlerFactory.CreateConfigured(application, installationRegistryValues);
                // Published only after every registration has built its ribbon; if the factory
                // throws, no handler is set up.
                PluginHandlerSingleton.SetUp(pluginHandler);

                foreach (PluginRegistration pluginRegistration in pluginHandler)
                {
                    new EnvironmentSettingsManager(pluginRegistration.EnvironmentSettings).ReadFromFile(pluginRegistration.ConfigurationKey);
                }

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                LoggerSingleton.Instance.AddException(ex);
                PluginHandlerCrashReporter.CreateCrashReport(false);
                return Result.Failed;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            try
            {
                if (application == null)
                {
                    throw new ArgumentNullException(nameof(application));
                }

                // If startup failed before SetUp, Instance throws here. The catch turns that into
                // a logged Failed result, and the session directory is not deleted.
                foreach (PluginRegistration pluginRegistration in PluginHandlerSingleton.Instance)
                {
                    new EnvironmentSettingsManager(pluginRegistration.EnvironmentSettings).WriteToFile(pluginRegistration.ConfigurationKey);
                }

                // Teardown happens before the directory is deleted, so a failing deletion still
                // leaves the singleton cleared.
                PluginHandlerSingleton.TearDown();

                string sessionDirectory = EnvironmentPathManager.GetCurrentPluginSessionDirectory(false);

                if (Directory.Exists(sessionDirectory))
                {
                    Directory.Delete(sessionDirectory, true);
                }

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                LoggerSingleton.Instance.AddException(ex);
                PluginHandlerCrashReporter.CreateCrashReport(false);
                return Result.Failed;
            }
        }
    }
}
