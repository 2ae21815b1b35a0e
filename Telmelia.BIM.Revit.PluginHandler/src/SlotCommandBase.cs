using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler
{
    /// <summary>
    /// Manual transaction and regeneration modes leave transactions to the resolved variation.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public abstract class SlotCommandBase : IExternalCommand, IExternalCommandAvailability
    {
        private CommandVariationBase _commandVariation;
        private static bool _availabilityFaultReported;

        /// <summary>
        /// This method is called by the host Revit application once it has resolved the Add-In.
        /// It either executes common actions directly or calls to the various subordinates to perform version specific actions in a loosely
        /// coupled way.
        /// </summary>
        /// <remarks>
        /// This method is called by the Revit host. The threading conditions for calls here are restricted based on the
        /// enabled <see cref="T:Autodesk.Revit.UI.ExternalCommandData"/> methods.
        /// </remarks>
        /// <param name="commandData">An <see cref="T:Autodesk.Revit.UI.ExternalCommandData"/> object which contains reference to Application
        /// and View needed by external command.</param>
        /// <param name="message">Error message can be returned by external command.
        /// This will be displayed only if the command status is "Failed" or "Cancelled".
        /// There is a 1024 character limit for this message; strings longer than this will be truncated.</param>
        /// <param name="elements">Element set indicating problem elements to display in the
        /// case of failure or cancellation. The elements will only be displayed if
        /// <paramref name="message"/> is non-empty.</param>
        /// <returns>The result indicates if the execution failed, succeeded, or was canceled by user.
        /// If it does not succeed, Revit will undo any changes made during the execution of this command.</returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                return GetCommandVariation()
                    .Execute(commandData, ref message, elements);
            }
            catch (Exception ex)
            {
                // Breaks into an attached debugger so the fault can be inspected before it is
                // swallowed. Without a debugger this line has no effect.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                LoggerSingleton.Instance.AddException(ex);

                // Failures are reported and never rethrown, so an exception from the plugin never
                // reaches the host.
                PluginHandlerCrashReporter.CreateCrashReport(true);

                // Returning Failed lets the host undo any changes the command made before it
                // threw.
                return Result.Failed;
            }
        }

        /// <summary>
        /// Checks the suitability of a command to be performed on a category or a set of categories.
        /// </summary>
        /// <remarks>This method is called to determine the enabled state of the command invocation user
        /// interface. The threading conditions for calls here are restricted based on the enabled
        /// <see cref="T:Autodesk.Revit.UI.ExternalCommandData"/> methods.
        /// </remarks>
        /// <param name="applicationData">Obtained from the <see cref="T:Autodesk.Revit.UI.UIApplication"/>, which contains all the information about Revit's state</param>
        /// <param name="selectedCategories">An application dependent set of currently highlighted categories.</param>
        /// <returns>True if the command can be performed on the given set of categories; otherwise, False.</returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        { 
            try
            {
                return GetCommandVariation().IsCommandAvailable(applicationData, selectedCategories);
            } 
            catch (Exception ex)
            {
                // The host calls this check often to set the button's enabled state, so a
                // persistent fault is logged on each call but reported only once.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                LoggerSingleton.Instance.AddException(ex);

                if (!_availabilityFaultReported)
                {
                    _availabilityFaultReported = true;
                    PluginHandlerCrashReporter.CreateCrashReport(true);
                }

                // A failed check leaves the command disabled instead of breaking the toolbar.
                return false;
            }
        }

        private CommandVariationBase GetCommandVariation()
        {
            // Resolved once per instance and cached, so later availability checks and executions
            // reuse the same variation. A lookup that throws leaves the field null, and the next
            // call tries again.
            return _commandVariation ?? (_commandVariation = GetCommandVariation(GetType()));
        }

        private static CommandVariationBase GetCommandVariation(Type currentType)
        {
            // Resolution is keyed on the runtime type, not SlotCommandBase, so each concrete
            // subclass maps to its own plugin command slot.
            var commandData = PluginHandlerSingleton.Instance.ResolveType(currentType);

            // Only assembly and static command models are supported. Any other model type, or none
            // at all, throws here, and the caller turns that into a failed or unavailable result.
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
