/*
 * Describes one installed plugin: its model, the folder that relative paths are resolved against,
 * its configuration key and file, and the static command modes found in its model. All reference
 * values are required. The key is a Guid and may be empty.
 */
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.PluginModels;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class PluginRegistration
    {
        public PluginRegistration(string rootDirectory, PluginModel model, Guid configurationKey, string configurationFilename, IReadOnlyList<StaticCommandMode> availableStaticCommandModes)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            RootDirectory = rootDirectory ?? throw new ArgumentNullException(nameof(rootDirectory));
            ConfigurationKey = configurationKey;
            ConfigurationFilename = configurationFilename ?? throw new ArgumentNullException(nameof(configurationFilename));
            AvailableStaticCommandModes = availableStaticCommandModes ?? throw new ArgumentNullException(nameof(availableStaticCommandModes));
        }

        public string RootDirectory { get; }

        public PluginModel Model { get; }

        public Guid ConfigurationKey { get; }

        public string ConfigurationFilename { get; }

        public IReadOnlyList<StaticCommandMode> AvailableStaticCommandModes { get; }

        /// <summary>
        /// Each registration gets its own settings object. RevitPluginApplication fills it from
        /// file at startup and writes it back at shutdown, keyed by ConfigurationKey.
        /// </summary>
        public EnvironmentSettings EnvironmentSettings { get; } = new EnvironmentSettings();
    }
}
