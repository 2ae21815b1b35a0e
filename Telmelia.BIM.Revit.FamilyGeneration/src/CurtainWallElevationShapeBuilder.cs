/*
 * Turns a Revit curtain wall into a flat elevation shape. CanBuild accepts only a wall with a
 * curtain grid, a location curve and a width and height above 1. Build calls CanBuild itself and
 * throws on anything it rejects. It then draws the outline rectangle from the element's sizes and
 * projects the end points of each U and V grid line onto the wall's front plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Builds the grid of a curtain wall for the B2L export: its outline and its grid lines, seen from the front,
    /// in millimetres, with the origin at the wall's start at the bottom (x along the wall, y upwards).
    /// </summary>
    public sealed class CurtainWallElevationShapeBuilder : IElevationShapeBuilder<Element>
    {
        public bool CanBuild(FenestrationElement<Element> fenestrationElement)
        {
            if (fenestrationElement is null)
                throw new ArgumentNullException(nameof(fenestrationElement));

            return fenestrationElement.Source is Wall wall &&
                   wall.CurtainGrid != null &&
                   wall.Location is LocationCurve &&
                   fenestrationElement.ElementWidth > 1 &&
                   fenestrationElement.ElementHeight > 1;
        }

        public ElevationShape Build(FenestrationElement<Element> fenestrationElement)
        {
            if (!CanBuild(fenestrationElement))
                throw new Exception("Unable to build the curtain wall grid.");

            var wall = (Wall)fenestrationElement.Source;
            var curve = ((LocationCurve)wall.Location).Curve;
            var start = curve.GetEndPoint(0);
            // Only the two end points are used, so on a curved wall positions are measured along
            // the straight chord between them.
            var direction = (curve.GetEndPoint(1) - start).Normalize();
            var level = wall.Document.GetElement(wall.LevelId) as Level;
            // The bottom is the level's elevation plus the wall's base offset, in feet; a missing
            // level or parameter counts as 0.
            var bottom = (level?.Elevation ?? 0) + (wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.AsDouble() ?? 0);

            var width = (float)fenestrationElement.ElementWidth;
            var height = (float)fenestrationElement.ElementHeight;
            var lines = new List<IReadOnlyList<Vector3>>
            {
                new[] { new Vector3(0, 0, 0), new Vector3(width, 0, 0) },
                new[] { new Vector3(width, 0, 0), new Vector3(width, height, 0) },
                new[] { new Vector3(width, height, 0), new Vector3(0, height, 0) },
                new[] { new Vector3(0, height, 0), new Vector3(0, 0, 0) },
            };

            // Projects a model point onto the wall face: x is its distance from start along the
            // direction, y its height above bottom, both converted from feet to millimetres. A
            // point 3 ft along and 1 ft up gives (914.4, 304.8, 0).
            Vector3 ToFront(XYZ point) => new Vector3(
                (float)UnitConverter.FeetToMillimeter((point - start).DotProduct(direction)),
                (float)UnitConverter.FeetToMillimeter(point.Z - bottom),
                0);

            var grid = wall.CurtainGrid;
            // OfType skips ids that do not resolve to a CurtainGridLine. Each line adds one
            // two-point segment spanning its full curve.
            foreach (var gridLine in grid.GetUGridLineIds().Concat(grid.GetVGridLineIds()).Select(wall.Document.GetElement).OfType<CurtainGridLine>())
                lines.Add(new[] { ToFront(gridLine.FullCurve.GetEndPoint(0)), ToFront(gridLine.FullCurve.GetEndPoint(1)) });

            // The four outline edges come first, then the U grid lines, then the V grid lines.
            return new ElevationShape(lines);
        }
    }
}
