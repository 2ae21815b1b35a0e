using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Construction.Bounds
{
    /// <summary>
    /// Bounding volume calculator part for glass panes
    /// </summary>
    public sealed class GlassPaneNormedBoundingBoxCalculatorPart : BoundingBoxCalculatorPart<GlassPane>
    {
        /// <summary>
        /// Creates a new instance matching all glass pane objects
        /// </summary>
        public GlassPaneNormedBoundingBoxCalculatorPart()
            :base((data, detail) => data is GlassPane)
        {
        }

        /// <summary>
        /// Calculates the bounding box of a given node payload with the level of detail [lod].
        /// </summary>
        /// <remarks>
        /// Assumes the level of detail is sufficient in finding correct bounds. In circle segment calculation,
        /// the level of detail is not concerned yet.
        /// </remarks>
        /// <param name="glassPane"></param>
        /// <param name="lod"></param>
        /// <returns></returns>
        protected override BoundingBox Calculate(GlassPane glassPane, LogiKalSimplificationLevel lod)
        {
            // Returns null for an empty contour, and the compound calculator skips null results.
            if (glassPane == null
                || glassPane.NormedContourA.Points.Any() == false
                || glassPane.NormedContourB.Points.Any() == false)
                return null;

            Path[] paths = {glassPane.NormedContourA, glassPane.NormedContourB};

            List<Point3D> points = new List<Point3D>();

            foreach (Path path in paths)
            {
                // Each contour is walked from its own origin. Only segment end points and arc
                // extremes are collected, so the start point itself is not added.
                Point3D current = path.System.Zero;

                foreach (Segment segment in path.Segments)
                {
                    switch (segment)
                    {
                        case LineSegment line:
                        {
                            Point3D point = line.GetEndPoint(current);
                            points.Add(point); 

                            current = point;
                            break;
                        }

                        case ArcSegment arc:
                        {
                            // Arcs add only the points where the curve turns on an axis, which
                            // bound the curve more tightly than its end points alone.
                            var positions = arc.GetExtremePointPositions(current, includeStart: true, includeEnd: true);
                            foreach (double position in positions)
                            {
                                Point3D point = current + arc.ToPointAt(position);
                                points.Add(point);
                            }

                            // The walk moves on to the arc end, even though that end point is not
                            // added here.
                            current = arc.GetEndPoint(current);
                            break;
                        }
                    }
                }
            }

            // Takes the component-wise minimum and maximum over all collected points.
            Point3D min = points.Aggregate(Point3D.Min);
            Point3D max = points.Aggregate(Point3D.Max);

            // The box is aligned to the contour coordinates, with each axis as long as the extent
            // along it.
            Pivot pivot = new Pivot
            {
                X = new Vector3D((max - min).X, 0d, 0d),
                Y = new Vector3D(0d, (max - min).Y, 0d),
                Z = new Vector3D(0d, 0d, (max - min).Z)
            };

            CoordinateSystem system = new CoordinateSystem(min, pivot);

            BoundingBox result = new BoundingBox(system);

            return result;
        }
    }
}
