/*
 * Base for the command slot types that ribbon buttons point at. Revit instantiates the concrete
 * subclass, which looks itself up in the handler to learn which plugin command it stands for.
 * Execution and availability checks both go to a CommandVariationBase built once per instance: an
 * assembly command or a static command, depending on the model. Failures are logged and reported,
 * after which execution returns Failed and availability returns false.
 */
using System;
using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler
{
    /// <summary>
    /// Manual modes leave opening transactions and regenerating to the variation's own code.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public abstract class SlotCommandBase : IExternalCommand, IExternalCommandAvailability
    {
        private CommandVariationBase _commandVariation;
        /// <summary>
        /// Because it is static, the one-time availability report is shared by every slot subclass
        /// for the whole process.
        /// </summary>
        private static bool _availabilityFaultReported;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try { return GetCommandVariation().Execute(commandData, ref message, elements); }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                LoggerSingleton.Instance.AddException(ex);
                // Each failed execution shows a dialog, unlike the availability path.
                PluginHandlerCrashReporter.TryCreateCrashReport(true);
                return Result.Failed;
            }
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            try { return GetCommandVariation().IsCommandAvailable(applicationData, selectedCategories); }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                LoggerSingleton.Instance.AddException(ex);
                // The host polls this check often, so a persistent fault is reported only once.
                if (!_availabilityFaultReported) { _availabilityFaultReported = true; PluginHandlerCrashReporter.TryCreateCrashReport(true); }
                return false;
            }
        }

        private CommandVariationBase GetCommandVariation()
        {
            // The variation is cached only after resolution succeeds, so a failed lookup is
            // retried on the next call.
            return _commandVariation ?? (_commandVariation = GetCommandVariation(GetType()));
        }

        private static CommandVariationBase GetCommandVariation(Type currentType)
        {
            // GetType gives the concrete slot subclass, which is the key stored when its button
            // was created.
            var commandData = PluginHandlerSingleton.Instance.ResolveType(currentType);
            switch (commandData.CommandModel)
            {
                case AssemblyCommandModel assemblyCommandModel:
                    return new AssemblyCommand(commandData.PluginRegistration, assemblyCommandModel);

                case StaticCommandModel staticCommandModel:
                    return new StaticCommand(commandData.PluginRegistration, staticCommandModel);

                case null:
                    throw new Exception("CommandModel is not assigned.");

                default:
                    throw new NotImplementedException(commandData.CommandModel.GetType().Name);
            }
        }
    }
}
