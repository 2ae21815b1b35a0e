using Telmelia.BIM.Gdx.Construction.Bounds;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction.Machinings
{
    /// <summary>
    ///     Represents a cut of a profile belonging to a plate (vertical blading) at a certain plate thickness (distance to
    ///     plate border)
    /// </summary>
    public sealed class Cut : NodePayload
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Cut" /> class.
        /// </summary>
        /// <param name="normedPlane">Normed plane</param>
        public Cut(Plane normedPlane)
        {
            // NormedPlane is required and never null after construction.
            NormedPlane = normedPlane ?? throw new ArgumentNullException(nameof(normedPlane));
        }

        /// <summary>
        ///     Gets the normed plane.
        /// </summary>
        public Plane NormedPlane { get; }

        /// <summary>
        ///     Computes an axis-aligned bounding box (<see cref="BoundingBox" />) fitted to the geometry described by
        ///     <paramref name="boundEdges" /> and containing it.
        ///     Cuts generated with <paramref name="plane" /> should use this box in the affine frame of
        ///     <paramref name="plane" />.
        ///     The z-size of the box is the maximum distance of the edges to the plane, yielding an inner envelope of the
        ///     geometry.
        /// </summary>
        /// <param name="plane">
        ///     The cut plane which does not have to be normed. Its normal is used as the envelope's z-axis and to
        ///     evaluate signed distances of the edges.
        /// </param>
        /// <param name="boundEdges">
        ///     The edges (line segments) of the geometry to be cut. Line segments (including endpoints) that do
        ///     not touch the
        ///     plane are ignored.
        /// </param>
        /// <param name="minSize">
        ///     The minimally required sizes of the envelope in millimeters in all three dimensions. If
        ///     specified, smaller geometry is ignored.
        ///     All values must be greater than or equal to 0.
        /// </param>
        /// <param name="inflateRadius">
        ///     The factor by which the envelope is radially inflated. All values must be greater than or
        ///     equal to 0.
        /// </param>
        /// <returns>The zero-filled axis-aligned bounding box or <see langword="null" /> if there is no suitable edge.</returns>
        public static BoundingBox? GetSubtractionBox(Plane plane, IEnumerable<Tuple<Point3D, Point3D>> boundEdges, double minSize = 0, double inflateRadius = 0.1)
        {
            // The arguments are checked before anything is computed, so a bad call throws without
            // partial results.
            if (plane == null)
            {
                throw new ArgumentNullException(nameof(plane));
            }

            if (boundEdges == null)
            {
                throw new ArgumentNullException(nameof(boundEdges));
            }

            if (minSize < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(minSize), minSize,
                    "Must be greater than or equal to 0.");
            }

            if (inflateRadius < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(inflateRadius), inflateRadius,
                    "Must be greater than or equal to 0.");
            }

            var pointOnPlane = plane.PointOnPlane;
            // The normal is normalized so that dot products give true signed distances even when
            // the plane is not normed.
            var normal = plane.Normal.Normalized;
            GeometryUtils.CreateOrthonormalBasis(normal, out var ux, out var uy);

            // The infinite seeds stay in place if no point lies on the positive side; the extents
            // are then −∞ or NaN, and the size checks decide the result.
            var minX = double.PositiveInfinity;
            var maxX = double.NegativeInfinity;
            var minY = double.PositiveInfinity;
            var maxY = double.NegativeInfinity;

            void UpdateBoundsXy(Vector3D v)
            {
                var resultX = v.GetScalarProduct(ux);
                minX = Math.Min(minX, resultX);
                maxX = Math.Max(maxX, resultX);
                var resultY = v.GetScalarProduct(uy);
                minY = Math.Min(minY, resultY);
                maxY = Math.Max(maxY, resultY);
            }

            var height = 0.0;

            // Only points with a signed distance of 0 or more count, so the box covers just the
            // part of the geometry on the normal's side of the plane.
            foreach (var edge in boundEdges)
            {
                var vStart = edge.Item1 - pointOnPlane;
                var distStart = vStart.GetScalarProduct(normal);
                if (distStart >= 0)
                {
                    height = Math.Max(height, distStart);
                    UpdateBoundsXy(vStart);
                }

                var vEnd = edge.Item2 - pointOnPlane;
                var distEnd = vEnd.GetScalarProduct(normal);
                if (distEnd >= 0)
                {
                    height = Math.Max(height, distEnd);
                    UpdateBoundsXy(vEnd);
                }

                // If the edge intersects the plane also update with the intersection point.
                if (distStart * distEnd < 0)
                {
                    // lambda is the fraction at which the edge crosses the plane, taken from the
                    // start point. For example, with distStart = −1 and distEnd = 3, lambda =
                    // 0.75, and the mix gives the point at distance 0.
                    var lambda = distEnd / (distEnd - distStart);
                    UpdateBoundsXy(lambda * vStart + (1 - lambda) * vEnd);
                }
            }

            // Each of height, x-extent and y-extent must reach minSize, otherwise no box is
            // returned.
            if (height < minSize)
            {
                return null;
            }

            var extentX = maxX - minX;
            if (extentX < minSize)
            {
                return null;
            }

            var extentY = maxY - minY;
            if (extentY < minSize)
            {
                return null;
            }

            // Inflate bounds in x and y direction.
            var inflateX = inflateRadius * (maxX - minX);
            // Each side grows by inflateRadius times the extent. For example, an extent of 10 with
            // 0.1 becomes 12 in total.
            var inflateY = inflateRadius * (maxY - minY);
            minX -= inflateX;
            maxX += inflateX;
            minY -= inflateY;
            maxY += inflateY;

            // Only the top is raised, for example a height of 5 becomes 5.5; the base stays on the
            // plane.
            height *= 1 + inflateRadius;

            // The origin is the minimum corner placed in the plane, and the axes are ux, uy and
            // the unit normal, each scaled to the box size.
            return new BoundingBox(new CoordinateSystem(pointOnPlane + minX * ux + minY * uy,
                new Pivot { X = (maxX - minX) * ux, Y = (maxY - minY) * uy, Z = height * normal }));
        }
    }
}
