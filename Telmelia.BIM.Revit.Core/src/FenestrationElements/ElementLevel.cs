/*
 * Immutable level record that pairs the level's identifier with two elevation values. The
 * elevations are stored exactly as given, with no unit conversion or range check.
 */
using System;

namespace Telmelia.BIM.Revit.Core.FenestrationElements
{
    public sealed class ElementLevel
    {
        public ElementIdentifier LevelId { get; }
        
        public double Elevation { get; }

        public double ProjectElevation { get; }

        public ElementLevel(ElementIdentifier levelId, double elevation, double projectElevation)
        {
            LevelId = levelId ?? throw new ArgumentNullException(nameof(levelId));
            Elevation = elevation;
            ProjectElevation = projectElevation;
        }
    }
}
