/*
 * Bundles everything a forwarded command receives: the configuration key, the Revit UI
 * application, three environment objects and the command's string arguments. Each reference
 * argument is checked for null in the constructor, so every property is non-null once built, and
 * all properties are read-only.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class ForwardedCommandParameter
    {
        public ForwardedCommandParameter(
            Guid configurationKey,
            UIApplication uiApplication,
            EnvironmentInformation environmentInformation,
            EnvironmentSettings environmentSettings,
            EnvironmentConfiguration environmentConfiguration,
            Dictionary<string, string> commandArguments)
        {
            // Guid is a value type, so it needs no null check and Guid.Empty is accepted as is.
            ConfigurationKey = configurationKey;
            UiApplication = uiApplication ?? throw new ArgumentNullException(nameof(uiApplication));
            EnvironmentInformation =
                environmentInformation ?? throw new ArgumentNullException(nameof(environmentInformation));
            EnvironmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
            CommandArguments = commandArguments ?? throw new ArgumentNullException(nameof(commandArguments));
            EnvironmentConfiguration = environmentConfiguration ??
                                       throw new ArgumentNullException(nameof(environmentConfiguration));
        }

        public Guid ConfigurationKey { get; }

        public UIApplication UiApplication { get; }

        public EnvironmentInformation EnvironmentInformation { get; }

        public EnvironmentSettings EnvironmentSettings { get; }

        public EnvironmentConfiguration EnvironmentConfiguration { get; }

        /// <summary>
        /// The caller's dictionary instance is stored directly, so later changes made through the
        /// caller's own Dictionary reference show through this read-only view.
        /// </summary>
        public IReadOnlyDictionary<string, string> CommandArguments { get; }
    }
}
