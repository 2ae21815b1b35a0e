/*
 * Runs a command taken from a plugin-supplied assembly. The command model's assembly path is
 * resolved against the plugin's root directory, and the file is loaded from its bytes. The type
 * whose full name matches and that passes IsCommandTypeValid is then instantiated and given
 * Revit's command data. Availability is never restricted.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.PluginModels;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class AssemblyCommand : CommandVariationBase<AssemblyCommandModel>
    {
        public AssemblyCommand(PluginRegistration pluginRegistration, AssemblyCommandModel commandModel) : base(pluginRegistration, commandModel)
        {
        }

        /// <summary>
        /// Each call reads and loads the assembly again, so repeated clicks load separate copies.
        /// Loading from a byte array leaves the file on disk unlocked. The inner command's Result
        /// and message go straight back to Revit.
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (EnvironmentPathManager.CreateRootedFilename(PluginRegistration.RootDirectory, CommandModel.AssemblyLocation, out string filename) == false)
            {
                throw new Exception("Unable to locate assembly.");
            }

            byte[] assemblyData = File.ReadAllBytes(filename);
            Assembly assembly = Assembly.Load(assemblyData);
            
            // FirstOrDefault picks the first qualifying type in the assembly's type order. Because
            // the name comparison ignores case, two types whose names differ only in case would
            // both qualify.
            Type commandType = assembly.GetTypes().FirstOrDefault(type => IsCommandTypeValid(type, CommandModel.FullClassName));
            if (commandType == null)
            {
                throw new Exception("Command type not found.");
            }

            if (Activator.CreateInstance(commandType) is IExternalCommand extrenalCommand)
            {
                return extrenalCommand.Execute(commandData, ref message, elements);
            }

            throw new Exception($@"Command type '{CommandModel.FullClassName}' not found.");
        }

        /// <summary>
        /// A type qualifies only if all of these hold: it is a class implementing IExternalCommand,
        /// its full name equals the configured one ignoring case, it has a public parameterless
        /// constructor for Activator.CreateInstance, and it carries both a Transaction and a
        /// Regeneration attribute.
        /// </summary>
        private static bool IsCommandTypeValid(Type type, string fullClassName)
        {
            if (type.IsClass && typeof(IExternalCommand).IsAssignableFrom(type))
            {
                if (string.Equals(type.FullName ?? string.Empty, fullClassName, StringComparison.OrdinalIgnoreCase))
                {
                    if (type.GetConstructors().Any(constructorInfo => constructorInfo.GetParameters().Length == 0))
                    {
                        if (type.GetCustomAttributes<TransactionAttribute>().Any())
                        {
                            if (type.GetCustomAttributes<RegenerationAttribute>().Any())
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
