/*
 * Computes an axis-aligned bounding box for a profile part by sweeping its cross-section bounds,
 * chosen by simplification level, along the normed axis. Calculate walks the axis segments and
 * carries each segment's start forward. It hands every line segment, and every extreme point of an
 * arc, to ExpandBoundingBox, which builds an oriented box, makes it axis-aligned and merges it
 * into one accumulated result. Chop distances trim only a first or last line segment. Null is
 * returned when no section exists or nothing contributes.
 */
using System.Linq;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Construction.Section;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Construction.Bounds
{
    public sealed class ProfilePartNormedBoundingBoxCalculatorPart : BoundingBoxCalculatorPart<ProfilePart>
    {
        /// <summary>
        /// The predicate accepts any ProfilePart at any level, so a level without a section only
        /// shows up as a null from Calculate.
        /// </summary>
        public ProfilePartNormedBoundingBoxCalculatorPart() : base((data, detail) => data is ProfilePart)
        {
        }

        protected override BoundingBox Calculate(ProfilePart profilePart, LogiKalSimplificationLevel lod)
        {
            if (!profilePart.SectionRepository.Sections.TryGetValue(lod, out var section))
            {
                return null;
            }

            if (section == null || !section.Polygons.Any())
            {
                return null;
            }

            var crossSectionBounds = section.Bounds(new PivotNormal());

            var profileAxis = profilePart.NormedAxis;

            BoundingBox bounds = null;
            var currentSegmentStart = profileAxis.System.Zero;

            // note l: normed axes contain semantics (Here: StartChopCutDistanceFromStart and EndChopCutDistanceFromStart),
            //         so we need to iterate them
            for (var i = 0; i < profileAxis.Segments.Count; ++i)
            {
                var segment = profileAxis.Segments[i];

                // Segments other than lines and arcs add nothing and do not advance
                // currentSegmentStart.
                switch (segment)
                {
                    case LineSegment l:
                        var segmentStart = currentSegmentStart;
                        // segmentEnd stays at the unshifted start, so the end chop is measured
                        // from the segment's start, not from its end or from the chopped start.
                        var segmentEnd = segmentStart;
                        var endPoint = segment.GetEndPoint(currentSegmentStart);
                        var tangent = l.Direction.Normalized;

                        if (i == 0)
                        {
                            if (profilePart.StartChopCutDistanceFromStart.HasValue)
                            {
                                segmentStart += tangent * profilePart.StartChopCutDistanceFromStart.Value;
                            }
                        }

                        // With a single segment both chops apply: a start chop of 20 and an end
                        // chop of 980 give a box 960 long along the tangent.
                        if (i == profileAxis.Segments.Count - 1)
                        {
                            if (profilePart.EndChopCutDistanceFromStart.HasValue)
                            {
                                endPoint = segmentEnd + tangent * profilePart.EndChopCutDistanceFromStart.Value;
                            }
                        }

                        var inner = endPoint - segmentStart;

                        bounds = ExpandBoundingBox(profileAxis, crossSectionBounds, segmentStart, inner, bounds, false);

                        currentSegmentStart = endPoint;

                        break;

                    case ArcSegment a:
                        // Chops are never applied to arcs; only their extreme points are bounded,
                        // each as a zero-length cross-section slice.
                        var extremePointPositions = a.GetExtremePointPositions(currentSegmentStart, true, true);

                        foreach (var extremePointPosition in extremePointPositions)
                        {
                            var extremePoint = currentSegmentStart + a.ToPointAt(extremePointPosition);
                            var arcTangent = a.GetTangentAt(extremePointPosition);


                            bounds = ExpandBoundingBox(profileAxis, crossSectionBounds, extremePoint, arcTangent, bounds,
                                true);
                        }

                        currentSegmentStart = segment.GetEndPoint(currentSegmentStart);
                        break;
                }
            }

            return bounds;
        }

        private static BoundingBox ExpandBoundingBox(Path profileAxis, UvRectangle crossSectionBounds,
            Point3D segmentStart, Vector3D tangent, BoundingBox boundingBox, bool isArc)
        {
            // The tangent must not be parallel to the axis system's Z, or the cross product giving
            // the width direction is zero.
            var yUnit = profileAxis.System.Pivot.Z;
            var y = yUnit * (crossSectionBounds.P1.Y - crossSectionBounds.P0.Y);

            var z = y.GetCrossProduct(tangent).Normalized;
            var x = z * (crossSectionBounds.P1.X - crossSectionBounds.P0.X);

            // Example: P0 (-10,-5), P1 (30,45), Z up and tangent (1000,0,0) make z (0,1,0) and a
            // box from start+(0,-10,-5) to start+(1000,30,45).
            var localBoundingBox = new BoundingBox(new CoordinateSystem(segmentStart + z * crossSectionBounds.P0.X + yUnit * crossSectionBounds.P0.Y,
                new Pivot {X = isArc ? Vector3D.ZeroVector : tangent, Y = x, Z = y}));

            var verts = localBoundingBox.GetVertices();

            // Component-wise min and max over the oriented box's vertices give axis-aligned
            // extents that cover a sloped segment's rotated corners.
            var min = verts.Aggregate(Point3D.Min);
            var max = verts.Aggregate(Point3D.Max);

            localBoundingBox = new BoundingBox(new CoordinateSystem(min,
                new Pivot
                {
                    X = Vector3D.UnitVectorX * (max - min).GetScalarProduct(Vector3D.UnitVectorX),
                    Y = Vector3D.UnitVectorY * (max - min).GetScalarProduct(Vector3D.UnitVectorY),
                    Z = Vector3D.UnitVectorZ * (max - min).GetScalarProduct(Vector3D.UnitVectorZ)
                }));

            if (boundingBox != null)
            {
                boundingBox.Merge(localBoundingBox);
            }
            else
            {
                boundingBox = localBoundingBox;
            }

            return boundingBox;
        }
    }
}
