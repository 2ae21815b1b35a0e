/*
 * Computes an axis-aligned bounding rectangle for netDxf entities so the exporters can union them
 * into overall drawing bounds. Circles, 2D polylines, splines, texts, lines and linear dimensions
 * are handled, and any other entity type throws ArgumentException. Coordinates are narrowed to
 * float and Z is dropped.
 */
using Telmelia.BIM.ELLELIA.Core.Math;
using netDxf;
using netDxf.Entities;
using System;
using System.Linq;
using System.Numerics;
using Vector2 = System.Numerics.Vector2;

namespace Telmelia.BIM.ELLELIA.Exchange.DxfExport
{
    public static class DxfEntityBoundingBoxCalculater
    {
        /// <summary>
        /// Narrows the double components to float, which can lose precision for large coordinates.
        /// </summary>
        private static Vector2 ToVector2(netDxf.Vector2 vector)
        {
            return new Vector2((float)vector.X, (float)vector.Y);
        }

        /// <summary>
        /// Keeps X and Y and drops Z.
        /// </summary>
        private static Vector2 ToVector2(netDxf.Vector3 vector)
        {
            return new Vector2((float)vector.X, (float)vector.Y);
        }

        /// <summary>
        /// Null throws ArgumentNullException. An entity type without a case here throws
        /// ArgumentException, so new entity kinds added by the exporters need a matching case.
        /// </summary>
        public static Rectangle2 CreateEntityBoundingBox(EntityObject entityObject)
        {
            if (entityObject == null)
                throw new ArgumentNullException(nameof(entityObject));

            switch (entityObject)
            {
                case Circle circle:
                    var p0 = new Vector2((float)(circle.Center.X - circle.Radius), (float)(circle.Center.Y - circle.Radius));
                    // This is center plus radius. For example, center (100, 50) with radius 10
                    // gives (90, 40) to (110, 60).
                    var p1 = new Vector2((float)(circle.Center.X - circle.Radius + circle.Radius * 2), (float)(circle.Center.Y - circle.Radius + circle.Radius * 2));
                    return new Rectangle2(p0, p1);
                case Polyline2D polyline:
                    // Only vertex positions are used, so the box spans the vertices.
                    return Rectangle2.Create(polyline.Vertexes.Select(vertex => vertex.Position).Select(ToVector2).ToList());
                case Spline spline:
                    // The box is taken from the control points, not from points sampled on the
                    // curve.
                    return Rectangle2.Create(spline.ControlPoints.Select(ToVector2).ToList());
                case Text text:
                    // The width is estimated as character count times width factor times text
                    // height, with no font measurement. A 10-character text with factor 1 and
                    // height 50 is counted as 500 units wide.
                    return new Rectangle2(new Vector2((float)text.Position.X, (float)text.Position.Y), new Vector2((float)(text.Position.X + text.Value.Length * text.WidthFactor * text.Height), (float)(text.Position.Y + text.Height)));
                case Line line:
                    // The start and end points are used in any order, and Rectangle2.Create builds
                    // the box from them.
                    return Rectangle2.Create(new[] { ToVector2(line.StartPoint), ToVector2(line.EndPoint) });
                case LinearDimension linearDimension:
                    // The box covers both reference points and the area around the text reference
                    // point. Horizontally that area extends by text height plus text offset on
                    // each side, and vertically by half the text height.
                    var firstReferencePoint = linearDimension.FirstReferencePoint;
                    var secondReferencePoint = linearDimension.SecondReferencePoint;
                    var dimensionReferencePoint = linearDimension.TextReferencePoint;
                    var dimensionstyle = linearDimension.Style;
                    var textHeight = dimensionstyle.TextHeight;
                    var textOffset = dimensionstyle.TextOffset;

                    var minX = System.Math.Min(firstReferencePoint.X, secondReferencePoint.X);
                    var minY = System.Math.Min(firstReferencePoint.Y, secondReferencePoint.Y);
                    var maxX = System.Math.Max(firstReferencePoint.X, secondReferencePoint.X);
                    var maxY = System.Math.Max(firstReferencePoint.Y, secondReferencePoint.Y);

                    // With the exporter's style (height 80, offset 20), a text point at (500, 300)
                    // widens the box to at least X 400 to 600 and Y 260 to 340.
                    minX = System.Math.Min(minX, dimensionReferencePoint.X - textHeight - textOffset);
                    minY = System.Math.Min(minY, dimensionReferencePoint.Y - textHeight / 2);
                    maxX = System.Math.Max(maxX, dimensionReferencePoint.X + textHeight + textOffset);
                    maxY = System.Math.Max(maxY, dimensionReferencePoint.Y + textHeight / 2);

                    // Passing the two opposite corners (minX, maxY) and (maxX, minY) makes the box
                    // reach the full widened extents.
                    return Rectangle2.Create(new[] { ToVector2(firstReferencePoint), ToVector2(secondReferencePoint), ToVector2(new netDxf.Vector2(minX, maxY)), ToVector2(new netDxf.Vector2(maxX, minY)) });
            }
            throw new ArgumentException($"No boundingbox calculation existing for {nameof(EntityObject)} {entityObject.GetType().Namespace}.");
        }
    }
}
