/*
 * Flattens the elements of all given blocks into one list of DXF entities for a section drawing.
 * Glass points are skipped, glass separators become lines, and polygons contribute one entity per
 * primitive part. Single primitive elements are converted directly, and any other element type
 * throws. Primitive lines map to DXF lines. Primitive arcs map to DXF ellipses sized from the
 * arc's bounding oval, or to a point when no oval can be computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using netDxf;
using netDxf.Entities;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

namespace Telmelia.BIM.ELLELIA.Exchange.DxfExport
{
    public sealed class DxfSectionExporter
    {
        public IReadOnlyList<EntityObject> ExportEntities(IReadOnlyList<Block> blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            // An empty list throws instead of producing an empty result.
            if (blocks.Count == 0)
            {
                throw new ArgumentException("It can't be an empty collection.", nameof(blocks));
            }

            // ToList forces the lazy enumeration, so an unsupported element throws inside this
            // call rather than later in the caller.
            return ExportEntityObjects(blocks).ToList();
        }

        private IEnumerable<EntityObject> ExportEntityObjects(IReadOnlyList<Block> blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            foreach (BlockElement blockElement in blocks.SelectMany(block => block.Elements))
            {
                // Glass points produce no entity at all.
                if (blockElement is GlassPoint)
                {
                    continue;
                }

                if (blockElement is GlassSeparator glassSeparator)
                {
                    var start = new Vector2(glassSeparator.StartPoint.X, glassSeparator.StartPoint.Y);
                    var end = new Vector2(glassSeparator.EndPoint.X, glassSeparator.EndPoint.Y);

                    yield return new Line(start, end);
                    continue;
                }

                if (blockElement is Polygon polygon)
                {
                    // A polygon yields as many entities as it has primitive parts, in the same
                    // order.
                    foreach (PrimitiveElement primitiveElement in polygon.Elements)
                    {
                        yield return GetEntityObjectOfPrimitiveElement(primitiveElement);
                    }

                    continue;
                }

                if (blockElement is PrimitiveElement primitive)
                {
                    yield return GetEntityObjectOfPrimitiveElement(primitive);
                    continue;
                }

                throw new ArgumentOutOfRangeException(nameof(blockElement));
            }
        }

        private EntityObject GetEntityObjectOfPrimitiveElement(PrimitiveElement primitiveElement)
        {
            if (primitiveElement is PolygonArc polygonArc)
            {
                var centerPoint = new Vector2(polygonArc.CenterPoint.X, polygonArc.CenterPoint.Y);
                var couldCalculateBoundingOval = polygonArc.TryGetBoundingOval(out var min, out var max);

                if (!couldCalculateBoundingOval)
                {
                    // Without a bounding oval, only a point at the arc's start is exported, at Z
                    // 0.
                    return new Point(polygonArc.StartPoint.X, polygonArc.StartPoint.Y, 0);
                }

                // The larger side of the bounding box becomes the major axis and the smaller the
                // minor one. For example, w 40 and h 100 give major 100 and minor 40.
                var w = max.X - min.X;
                var h = max.Y - min.Y;

                var b = Math.Max(w, h);
                var a = Math.Min(w, h);

                var isHeightLonger = h > w;

                GetAngles(polygonArc, out var startAngle, out var endAngle);

                // A taller box is drawn as a wide ellipse rotated by -90 degrees, so both angles
                // are shifted by 90 to land on the same points. For example, 300 becomes 30.
                var ellipseRotation = isHeightLonger ? -90 : 0;

                startAngle = isHeightLonger ? (startAngle + 90f) % 360 : startAngle;
                endAngle = isHeightLonger ? (endAngle + 90) % 360 : endAngle;

                var isClockWise = polygonArc.IsClockWise;

                // DXF ellipses sweep counterclockwise from StartAngle to EndAngle, so the order
                // picked from IsClockWise decides which of the two arcs between the points is
                // drawn.
                return new Ellipse(centerPoint, b, a)
                {
                    StartAngle = isClockWise ? startAngle : endAngle,
                    EndAngle = isClockWise ? endAngle : startAngle,
                    Rotation = ellipseRotation,
                };
            }

            if (primitiveElement is PolygonLine polygonLine)
            {
                var start = new Vector2(polygonLine.StartPoint.X, polygonLine.StartPoint.Y);
                var end = new Vector2(polygonLine.EndPoint.X, polygonLine.EndPoint.Y);

                return new Line(start, end);
            }

            throw new ArgumentOutOfRangeException(nameof(primitiveElement));
        }

        /// <summary>
        /// Uses vectors from each arc point to the center, measured against the unit X axis. Atan2
        /// of their cross and dot products gives a signed angle, and 180 minus it in degrees turns
        /// it into the point's angle seen from the center, in the range 0 to 360. For example,
        /// center (0,0) and start (0,10) give v0 (0,-10), Atan2 gives π/2, and the start angle is
        /// 90.
        /// </summary>
        private void GetAngles(PolygonArc polygonArc, out double startAngle, out double endAngle)
        {
            var p0 = polygonArc.StartPoint;
            var p1 = polygonArc.CenterPoint;
            var p2 = polygonArc.EndPoint;

            var v0 = new System.Numerics.Vector2(p1.X - p0.X, p1.Y - p0.Y);
            var startAngleRadians = Math.Atan2((v0.X * Vector2.UnitX.Y) - (v0.Y * Vector2.UnitX.X), (v0.X * Vector2.UnitX.X) + (v0.Y * Vector2.UnitX.Y));
            startAngle = 180d - (startAngleRadians * (180 / Math.PI));

            var v1 = new System.Numerics.Vector2(p1.X - p2.X, p1.Y - p2.Y);
            var endAngleRadians = Math.Atan2((v1.X * Vector2.UnitX.Y) - (v1.Y * Vector2.UnitX.X), (v1.X * Vector2.UnitX.X) + (v1.Y * Vector2.UnitX.Y));
            endAngle = 180d - (endAngleRadians * (180 / Math.PI));
        }
    }
}
