/*
 * Immutable record of one installed plugin: its folder, parsed model, configuration key and file,
 * and the static command modes found by analyzing the model.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.PluginModels;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class PluginRegistration
    {
        /// <summary>
        /// The only mutable part is a separate settings object for each registration, read and
        /// written by the application at startup and shutdown under ConfigurationKey.
        /// </summary>
        public EnvironmentSettings EnvironmentSettings { get; } = new EnvironmentSettings();

        public PluginRegistration(string rootDirectory, PluginModel model, Guid configurationKey, string configurationFilename, IReadOnlyList<StaticCommandMode> availableStaticCommandModes)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            RootDirectory = rootDirectory ?? throw new ArgumentNullException(nameof(rootDirectory));
            // The key is a value type and is not checked, so any GUID is accepted.
            ConfigurationKey = configurationKey;
            ConfigurationFilename = configurationFilename ?? throw new ArgumentNullException(nameof(configurationFilename));
            AvailableStaticCommandModes = availableStaticCommandModes ?? throw new ArgumentNullException(nameof(availableStaticCommandModes));
        }

        public string RootDirectory { get; }
        public PluginModel Model { get; }
        public Guid ConfigurationKey { get; }
        public string ConfigurationFilename { get; }
        public IReadOnlyList<StaticCommandMode> AvailableStaticCommandModes { get; }
    }
}
