/*
 * Immutable bundle of everything a forwarded command receives: its plugin's configuration key, the
 * Revit UI application, environment information, settings and configuration, and the command
 * arguments. The constructor rejects null for every reference argument. The key is a value type
 * and may be Guid.Empty.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class ForwardedCommandParameter
    {
        public ForwardedCommandParameter(Guid configurationKey, UIApplication uiApplication, EnvironmentInformation environmentInformation, EnvironmentSettings environmentSettings, EnvironmentConfiguration environmentConfiguration, Dictionary<string, string> commandArguments)
        {
            ConfigurationKey = configurationKey;
            UiApplication = uiApplication ?? throw new ArgumentNullException(nameof(uiApplication));
            EnvironmentInformation = environmentInformation ?? throw new ArgumentNullException(nameof(environmentInformation));
            EnvironmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
            CommandArguments = commandArguments ?? throw new ArgumentNullException(nameof(commandArguments));
            EnvironmentConfiguration = environmentConfiguration ?? throw new ArgumentNullException(nameof(environmentConfiguration));
        }

        public Guid ConfigurationKey { get; }

        public UIApplication UiApplication { get; }

        public EnvironmentInformation EnvironmentInformation { get; }

        public EnvironmentSettings EnvironmentSettings { get; }

        public EnvironmentConfiguration EnvironmentConfiguration { get; }

        /// <summary>
        /// The caller's dictionary is stored as given, not copied. Only the exposed type is
        /// read-only, so later changes the caller makes to that dictionary stay visible here.
        /// </summary>
        public IReadOnlyDictionary<string, string> CommandArguments { get; }
    }
}
