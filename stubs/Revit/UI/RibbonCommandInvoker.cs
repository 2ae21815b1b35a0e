// Stand-in only (not part of the Revit API): does what Revit does when the user clicks a push button, so a host or
// test can press the buttons an add-in put on the ribbon.
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public static class RibbonCommandInvoker
    {
        /// <summary>
        /// Whether the button is enabled: asks the button's availability class (if it names one) with the categories
        /// of the selected elements of the active document.
        /// </summary>
        public static bool IsAvailable(PushButton button, UIApplication application)
        {
            if (button is null)
                throw new ArgumentNullException(nameof(button));
            if (application is null)
                throw new ArgumentNullException(nameof(application));

            if (string.IsNullOrEmpty(button.AvailabilityClassName))
                return application.ActiveUIDocument != null;

            var availability = (IExternalCommandAvailability)CreateInstance(button.AssemblyName, button.AvailabilityClassName);
            return availability.IsCommandAvailable(application, GetSelectedCategories(application));
        }

        /// <summary>
        /// Runs the button's external command the way Revit does: only when the button is enabled, with the active
        /// selection as the element set; <paramref name="message"/> is what the command reports back.
        /// </summary>
        public static Result Execute(PushButton button, UIApplication application, out string message)
        {
            message = string.Empty;
            if (!IsAvailable(button, application))
            {
                message = $"The command '{button.ItemText}' is not available.";
                return Result.Failed;
            }

            var command = (IExternalCommand)CreateInstance(button.AssemblyName, button.ClassName);
            var elements = new ElementSet();
            var uiDocument = application.ActiveUIDocument;
            foreach (var element in uiDocument?.Selection.GetElementIds().Select(uiDocument.Document.GetElement) ?? Enumerable.Empty<Element>())
                elements.Insert(element);

            return command.Execute(new ExternalCommandData(application), ref message, elements);
        }

        private static CategorySet GetSelectedCategories(UIApplication application)
        {
            var categories = new CategorySet();
            var uiDocument = application.ActiveUIDocument;
            if (uiDocument is null)
                return categories;

            foreach (var category in uiDocument.Selection.GetElementIds().Select(id => uiDocument.Document.GetElement(id)?.Category).Where(category => category != null))
                categories.Insert(category);

            return categories;
        }

        private static object CreateInstance(string assemblyName, string className)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(each => !each.IsDynamic && SamePath(each, assemblyName)) ??
                           Assembly.LoadFrom(assemblyName);
            var type = assembly.GetType(className, true);
            return Activator.CreateInstance(type);
        }

        private static bool SamePath(Assembly assembly, string path)
        {
            try
            {
                return string.Equals(System.IO.Path.GetFullPath(assembly.Location), System.IO.Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
