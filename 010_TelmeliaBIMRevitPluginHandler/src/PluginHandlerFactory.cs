/*
 * Creates a handler preloaded with the command slot types SlotCommandReflector finds in this
 * assembly, then registers one plugin per configuration entry. GetPluginRegistrations is a lazy
 * iterator, so each configuration file is read and analyzed just before its Register call. A
 * missing or unreadable file therefore throws after earlier plugins have already built their
 * ribbon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Revit.Core.PluginModels.Xml;
using Path = System.IO.Path;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class PluginHandlerFactory
    {
        public static PluginHandler CreateConfigured(UIControlledApplication application, IDictionary<Guid, string> configurations)
        {
            if (configurations == null) { throw new ArgumentNullException(nameof(configurations)); }
            SlotCommandReflector slotCommandReflector = new SlotCommandReflector();
            // The queue is handed to the handler and drained one type per created button.
            Queue<Type> commandTypes = slotCommandReflector.ReflectTypes(typeof(PluginHandlerFactory).Assembly);
            PluginHandler pluginHandler = new PluginHandler(application, commandTypes);
            foreach (PluginRegistration pluginRegistration in GetPluginRegistrations(configurations)) { pluginHandler.Register(pluginRegistration); }
            return pluginHandler;
        }

        private static IEnumerable<PluginRegistration> GetPluginRegistrations(IDictionary<Guid, string> configurations)
        {
            // Inside an iterator, this check runs on the first MoveNext, not at the call.
            if (configurations == null) { throw new ArgumentNullException(nameof(configurations)); }
            foreach (KeyValuePair<Guid, string> configuration in configurations)
            {
                Guid configurationGuid = configuration.Key;
                string configurationFilename = configuration.Value;
                if (!File.Exists(configurationFilename)) { throw new FileNotFoundException(nameof(configurationFilename), configurationFilename); }
                PluginModel pluginModel = new PluginModelXmlFileReader().ReadFromFile(configurationFilename);
                // The configuration file's folder becomes the plugin root, against which image
                // paths are later resolved.
                string pluginRootDirectory = Path.GetDirectoryName(configurationFilename) ?? throw new DirectoryNotFoundException("Unable to locate plugin root directory for '" + configurationFilename + "'.");
                IReadOnlyList<StaticCommandMode> availableStaticCommandModes = new PluginModelAnalyzer(pluginModel).AnalyzeAvailableStaticCommandModes();
                yield return new PluginRegistration(pluginRootDirectory, pluginModel, configurationGuid, configurationFilename, availableStaticCommandModes);
            }
        }
    }
}
