/*
 * Abstract base for plugin commands that Revit can both run and query for availability. It holds
 * the plugin registration, rejecting null, for subclasses to read, and leaves Execute and
 * IsCommandAvailable entirely to them.
 */
using System;
using Autodesk.Revit.UI;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public abstract class CommandVariationBase :
        IExternalCommand,
        IExternalCommandAvailability
    {
        protected CommandVariationBase(PluginRegistration pluginRegistration)
        {
            PluginRegistration = pluginRegistration ?? throw new ArgumentNullException(nameof(pluginRegistration));
        }

        protected PluginRegistration PluginRegistration { get; }

        public abstract Autodesk.Revit.UI.Result Execute(
            ExternalCommandData commandData,
            ref string message,
            Autodesk.Revit.DB.ElementSet elements);

        public abstract bool IsCommandAvailable(
            UIApplication applicationData,
            Autodesk.Revit.DB.CategorySet selectedCategories);
    }
}
