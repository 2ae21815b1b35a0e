/*
 * Compares Revit element ids by their numeric Value, so separate ElementId objects for one element
 * match as keys.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.EqualityComparer
{
    /// <summary>Element ids are equal when their values are.</summary>
    public sealed class ElementIdEqualityComparer : IEqualityComparer<ElementId>
    {
        public bool Equals(ElementId x, ElementId y) => ReferenceEquals(x, y) || x is object && y is object && x.Value == y.Value;

        public int GetHashCode(ElementId obj) => obj is null ? 0 : obj.Value.GetHashCode();
    }
}
