/*
 * Selects, from a set of types, the command classes whose full name matches a given name
 * regardless of case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class RevitCommandFilter
    {
        public static List<Type> FilterCommandsFromTypes(IEnumerable<Type> types, string fullClassName)
        {
            if (types == null) { throw new ArgumentNullException(nameof(types)); }
            if (fullClassName == null) { throw new ArgumentNullException(nameof(fullClassName)); }
            List<Type> filteredCommands = types.Where(type => IsCommandValid(type, fullClassName)).ToList();
            // An empty result throws, so callers always get at least one type.
            if (filteredCommands.Count == 0) { throw new Exception("Command type not found."); }
            return filteredCommands;
        }

        private static bool IsCommandValid(Type type, string fullClassName)
        {
            // Both names are upper-cased with the invariant culture; a type without a FullName
            // never matches.
            return IsCommandValid(type) && (type.FullName?.ToUpperInvariant() == fullClassName.ToUpperInvariant());
        }

        private static bool IsCommandValid(Type type)
        {
            // A valid command is a class that implements IExternalCommand, has a public
            // parameterless constructor and carries both Transaction and Regeneration attributes;
            // all five checks must pass.
            return type.IsClass && typeof(IExternalCommand).IsAssignableFrom(type) && type.GetConstructors().Any(constructorInfo => constructorInfo.GetParameters().Length == 0) && type.GetCustomAttributes<TransactionAttribute>().Any() && type.GetCustomAttributes<RegenerationAttribute>().Any();
        }
    }
}
