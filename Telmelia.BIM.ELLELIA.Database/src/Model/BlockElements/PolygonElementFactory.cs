/*
 * Turns vertex sequences into drawing elements. A plain vertex ends a straight line from the
 * previous point. An arc vertex carries the arc's center, and its end point and sweep angle come
 * from Vertex.Endpoint applied to the previous point. A sequence whose end meets its start within
 * 1e-05 is wrapped as one closed Polygon; otherwise its lines and arcs are returned one by one.
 * Glass separators and glass points are built from the same inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Database.Model.BlockElements
{
    public sealed class PolygonElementFactory
    {
        /// <summary>
        /// Exactly two vertices give one element, which must be a line; an arc there ends in a
        /// plain Exception.
        /// </summary>
        public static GlassSeparator CreateGlassSeparator(Color color, params Vertex[] vertices)
        {
            if (vertices == null)
            {
                throw new ArgumentNullException(nameof(vertices));
            }
            if (vertices.Length != 2)
            {
                throw new ArgumentException("Amount of the elements in the collection doesn't fit for GlassSeparator", nameof(vertices));
            }
            PolygonLine polygonElement = BuildPrimitiveElements(color, vertices)[0] as PolygonLine;
            if (polygonElement != null)
            {
                return new GlassSeparator(polygonElement.StartPoint, polygonElement.EndPoint, color);
            }
            throw new Exception("GlassSeparator cannot contain an PolygonArc-Element");
        }

        public static GlassPoint CreateGlassPoint(Vertex vertex, int glassPointNr, int glassPointSide)
        {
            if (vertex == null)
            {
                throw new ArgumentNullException(nameof(vertex));
            }
            return new GlassPoint(new Vector2(vertex.X, vertex.Y), glassPointNr, glassPointSide);
        }

        /// <summary>
        /// This is an iterator, so the null and length checks run only when the result is first
        /// enumerated, not at the call.
        /// </summary>
        public static IEnumerable<BlockElement> CreateBlockElements(Color color, params Vertex[] vertices)
        {
            if (vertices == null)
            {
                throw new ArgumentNullException(nameof(vertices));
            }
            if (vertices.Length <= 1)
            {
                throw new ArgumentException("Too few elements to create a BlockElement", nameof(vertices));
            }

            // Both branches build the same elements; they differ only in whether the elements are
            // wrapped into one Polygon or yielded separately.
            if (IsPolygon(vertices))
            {
                IReadOnlyList<PrimitiveElement> elements = BuildPrimitiveElements(color, vertices);
                yield return new Polygon(elements);
            }
            else
            {
                IReadOnlyList<PrimitiveElement> elements = BuildPrimitiveElements(color, vertices);
                foreach (PrimitiveElement element in elements)
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// The end is the last vertex's endpoint relative to the one before it, so a sequence
        /// ending in an arc counts as closed when the arc returns to the first vertex. The caller
        /// guarantees at least two vertices.
        /// </summary>
        private static bool IsPolygon(params Vertex[] vertices)
        {
            if (vertices[0].IsArc)
            {
                throw new ArgumentException("First vertex can't be an arc.", nameof(vertices));
            }
            Vertex startPoint = vertices[0];
            VertexEndpoint endPoint = vertices[vertices.Length - 1].Endpoint(vertices[vertices.Length - 2]);
            return startPoint.AlmostEqual(endPoint.Vertex, 1e-05f);
        }

        private static IReadOnlyList<PrimitiveElement> BuildPrimitiveElements(Color color, params Vertex[] vertices)
        {
            List<PrimitiveElement> elements = new List<PrimitiveElement>();
            // Zero vertices give an empty list. One vertex does too, since the first vertex only
            // sets the current point.
            if (vertices.Length == 0)
            {
                return elements;
            }

            // In a closed polygon the last vertex repeats the first within 1e-05, so the edge (or
            // arc) to it closes the outline.
            Vertex currentPoint = null;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vertex vertex = vertices[i];
                if (currentPoint == null)
                {
                    currentPoint = vertex;
                    continue;
                }

                // A non-arc vertex gives a line from the current point to it, and then becomes the
                // current point.
                if (!vertex.IsArc)
                {
                    Vector2 startPoint = new Vector2(currentPoint.X, currentPoint.Y);
                    Vector2 endPoint = new Vector2(vertex.X, vertex.Y);
                    PolygonLine polygonLine = new PolygonLine(startPoint, endPoint, color);
                    elements.Add(polygonLine);
                    currentPoint = vertex;
                    continue;
                }

                // An arc whose center coincides with the current point, within 1e-05 on each axis,
                // would have radius zero and is dropped without moving the current point.
                if (Math.Abs(currentPoint.X - vertex.X) < 0.00001 && Math.Abs(currentPoint.Y - vertex.Y) < 0.00001)
                {
                    continue;
                }

                VertexEndpoint vertexEndPoint = vertex.Endpoint(currentPoint);
                Vertex arcEndVertex = vertexEndPoint.Vertex;
                double sweepAngle = vertexEndPoint.SweepAngle;
                // The sweep is in degrees: -270 gives a large clockwise arc, 90 a small
                // counter-clockwise one.
                bool isLargeArc = Math.Abs(sweepAngle) > 180;
                bool isClockWise = sweepAngle < 0;
                Vector2 arcStartPoint = new Vector2(currentPoint.X, currentPoint.Y);
                Vector2 arcEndPoint = new Vector2(arcEndVertex.X, arcEndVertex.Y);
                Vector2 centerPoint = new Vector2(vertex.X, vertex.Y);
                float centerX = centerPoint.X;
                float centerY = centerPoint.Y;
                float dx = arcStartPoint.X - centerX;
                float dy = arcStartPoint.Y - centerY;
                // The radius is the start point's distance from the center: center (0,0) and start
                // (3,4) give 5 and extremes (5,0), (-5,0), (0,5), (0,-5).
                float radius = (float)Math.Sqrt(dx * dx + dy * dy);
                List<Vector2> extremePointsOfFullCircle = new List<Vector2>
                {
                    new Vector2(centerX + radius, centerY),
                    new Vector2(centerX - radius, centerY),
                    new Vector2(centerX, centerY + radius),
                    new Vector2(centerX, centerY - radius)
                };
                PolygonArc polygonArc = new PolygonArc(arcStartPoint, arcEndPoint, centerPoint, isLargeArc, isClockWise, extremePointsOfFullCircle, color);
                elements.Add(polygonArc);
                // The next segment starts at the arc's end, not at its center vertex.
                currentPoint = arcEndVertex;
            }
            return elements;
        }
    }
}
