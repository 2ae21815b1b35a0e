/*
 * Creates the ribbon handler from a map of configuration keys to plugin configuration files. Slot
 * command types are reflected once from this assembly into a single queue, which all plugins share
 * in the order they register. Each configuration file is read into a plugin model and analysed for
 * its available static command modes. It is then wrapped in a registration whose root directory is
 * the file's folder.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Revit.Core.PluginModels.Xml;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class PluginHandlerFactory
    {
        public static PluginHandler CreateConfigured(UIControlledApplication application, IDictionary<Guid, string> configurations)
        {
            if (configurations == null)
            {
                throw new ArgumentNullException(nameof(configurations));
            }

            var slotCommandReflector = new SlotCommandReflector();

            Queue<Type> commandQueue = slotCommandReflector.ReflectTypes(typeof(PluginHandlerFactory).Assembly);
            var pluginHandler = new PluginHandler(application, commandQueue);

            // GetPluginRegistrations is lazy, so each file is read just before its registration.
            // An error in a later file therefore throws after earlier plugins already have their
            // ribbon items.
            foreach (PluginRegistration pluginRegistration in GetPluginRegistrations(configurations))
            {
                pluginHandler.Register(pluginRegistration);
            }

            return pluginHandler;
        }

        /// <summary>
        /// As an iterator, this null check runs only when enumeration begins, not when the method
        /// is called.
        /// </summary>
        private static IEnumerable<PluginRegistration> GetPluginRegistrations(IDictionary<Guid, string> configurations)
        {
            if (configurations == null)
            {
                throw new ArgumentNullException(nameof(configurations));
            }

            foreach (KeyValuePair<Guid, string> keyValuePair in configurations)
            {
                Guid configurationKey = keyValuePair.Key;
                string configurationFilename = keyValuePair.Value;

                // A configured file that does not exist stops the whole enumeration instead of
                // being skipped.
                if (File.Exists(configurationFilename) == false)
                {
                    throw new FileNotFoundException(nameof(configurationFilename), configurationFilename);
                }

                var pluginModel = new PluginModelXmlFileReader().ReadFromFile(configurationFilename);

                // Path.GetDirectoryName returns null when the path is a root, such as a bare
                // drive.
                string rootDirectory = Path.GetDirectoryName(configurationFilename) ?? throw new DirectoryNotFoundException($@"Unable to locate plugin root directory for '{configurationFilename}'.");

                PluginModelAnalyzer pluginModelAnalyzer = new PluginModelAnalyzer(pluginModel);
                IReadOnlyList<StaticCommandMode> availableStaticCommandModes = pluginModelAnalyzer.AnalyzeAvailableStaticCommandModes();

                yield return new PluginRegistration(rootDirectory, pluginModel, configurationKey, configurationFilename, availableStaticCommandModes);
            }
        }
    }
}
