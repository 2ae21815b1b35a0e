using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Two requirements ask for the same family type when category and template match and the sill heights differ by
    /// less than <see cref="SillHeightTolerance"/> millimetres (heights read back from feet carry rounding noise).
    /// </summary>
    public sealed class ElevationWorkRequirementEqualityComparer : IEqualityComparer<ElevationWorkRequirement>
    {
        public const double SillHeightTolerance = 0.01;

        public bool Equals(ElevationWorkRequirement x, ElevationWorkRequirement y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;

            return x.Classification == y.Classification &&
                   x.TemplateType == y.TemplateType &&
                   Math.Abs(x.SillHeight - y.SillHeight) < SillHeightTolerance;
        }

        /// <summary>The sill height is left out so that heights within the tolerance land in the same bucket.</summary>
        public int GetHashCode(ElevationWorkRequirement obj) =>
            obj is null ? 0 : ((int)obj.Classification * 397) ^ (int)obj.TemplateType;
    }
}
