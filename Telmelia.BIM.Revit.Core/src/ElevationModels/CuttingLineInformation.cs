/*
 * Holds a cutting line as an origin, which defaults to Location.Zero, and an initially empty list
 * of point Locations that callers append to in place.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class CuttingLineInformation
    {
        public Location Origin { get; set; } = Location.Zero;
        public List<Location> Points { get; } = new List<Location>();
    }
}
