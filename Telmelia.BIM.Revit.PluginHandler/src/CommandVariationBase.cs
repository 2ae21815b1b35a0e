/*
 * Base types for command implementations. One class implements both IExternalCommand and
 * IExternalCommandAvailability, so a single full type name can serve as a button's command class
 * and its availability class. The generic variant adds a required, typed command model next to the
 * required plugin registration. TCommandModel is limited to CommandModel subclasses that have a
 * parameterless constructor.
 */
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.PluginModels;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public abstract class CommandVariationBase : IExternalCommand, IExternalCommandAvailability
    {
        public abstract Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);

        public abstract bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);

        protected CommandVariationBase(PluginRegistration pluginRegistration)
        {
            PluginRegistration = pluginRegistration ?? throw new ArgumentNullException(nameof(pluginRegistration));
        }

        protected PluginRegistration PluginRegistration { get; }
    }

    public abstract class CommandVariationBase<TCommandModel> : CommandVariationBase where TCommandModel : CommandModel, new()
    {
        protected CommandVariationBase(PluginRegistration pluginRegistration, TCommandModel commandModel) : base(pluginRegistration)
        {
            CommandModel = commandModel ?? throw new ArgumentNullException(nameof(commandModel));
        }

        protected TCommandModel CommandModel { get; }
    }
}
