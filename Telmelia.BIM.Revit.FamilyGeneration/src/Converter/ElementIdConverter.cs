using System;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Converter
{
    /// <summary>Element ids as the plain numbers the plug-in's models keep.</summary>
    public static class ElementIdConverter
    {
        public static long AsLong(this ElementId elementId)
        {
            if (elementId is null)
                throw new ArgumentNullException(nameof(elementId));

            return elementId.Value;
        }

        public static ElementId AsElementId(this long value) => new ElementId(value);
    }
}
