/*
 * Runs a Revit external command whose class lives in a separate assembly. The assembly path from
 * the command model is resolved against the plugin's root directory. The file's bytes are loaded,
 * and the first type the filter matches to the configured class name is instantiated. Revit's
 * arguments then pass to its Execute unchanged, and the command reports itself as always
 * available.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.PluginModels;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class AssemblyCommand : CommandVariationBase<AssemblyCommandModel>
    {
        public AssemblyCommand(PluginRegistration pluginRegistration, AssemblyCommandModel commandModel)
            : base(pluginRegistration, commandModel)
        {
        }

        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (EnvironmentPathManager.CreateRootedFilename(PluginRegistration.RootDirectory, CommandModel.AssemblyLocation, out var assemblyLocation) == false)
            {
                throw new Exception("Unable to locate assembly.");
            }

            // Loading from a byte array rather than a path means the loaded assembly does not keep
            // the file on disk open.
            var commandType = RevitCommandFilter
                .FilterCommandsFromTypes(Assembly.Load(File.ReadAllBytes(assemblyLocation)).GetTypes(), CommandModel.FullClassName)
                .FirstOrDefault();
            // Both a missing match and a type that does not implement IExternalCommand fall
            // through to the exception below.
            if (commandType != null && Activator.CreateInstance(commandType) is IExternalCommand externalCommand)
            {
                return externalCommand.Execute(commandData, ref message, elements);
            }

            throw new Exception($"Command type '{CommandModel.FullClassName}' not found.");
        }

        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
