/*
 * Runs IntersectionCalculator on small cases that can be checked by hand: two segments, a line
 * against a circle and against an arc, and a plane against a box. Each expected point or factor
 * follows from plain coordinates, so a failure points straight at the case named by the test.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Bounds;
using Telmelia.BIM.Gdx.Construction.Geometry;
using Telmelia.BIM.Gdx.Spatial;
using Xunit;

namespace Telmelia.BIM.Gdx.Tests
{
    public class IntersectionTests
    {
        [Fact]
        public void CrossingSegmentsMeetAtTheirFactors()
        {
            // The factors are positions along each segment from its start, 0 at the start and 1 at
            // the end, so 1.0 means the meeting point is the second segment's end.
            var relation = IntersectionCalculator.GetIntersectionLineLine(
                new Point3D(0, 0, 0), new Point3D(10, 10, 0), new Point3D(0, 8, 0), new Point3D(4, 4, 0),
                1e-9, out var factorA, out var factorB);

            Assert.Equal(IntersectionRelationType.Intersection, relation);
            // (0,0)+0.4*(10,10) = (4,4) = (0,8)+1.0*(4,-4)
            Assert.Equal(0.4, factorA, 9);
            Assert.Equal(1.0, factorB, 9);
        }

        [Fact]
        public void ParallelAndCollinearSegmentsAreTold()
        {
            var parallel = IntersectionCalculator.GetIntersectionLineLine(
                new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(0, 5, 0), new Point3D(10, 5, 0), 1e-9, out _, out _);
            var collinear = IntersectionCalculator.GetIntersectionLineLine(
                new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(5, 0, 0), new Point3D(20, 0, 0), 1e-9, out _, out _);

            Assert.Equal(IntersectionRelationType.Parallel, parallel);
            // The second segment overlaps the first from x = 5 to 10 on the same line, which is
            // reported as Inside rather than Parallel.
            Assert.Equal(IntersectionRelationType.Inside, collinear);
        }

        [Fact]
        public void LineCutsOnlyTheHalfOfTheCircleTheArcCovers()
        {
            // Half circle from the origin through (10,-10) to (20,0), centre (10,0).
            var arc = new ArcSegment(new Vector3D(20, 0, 0), new Vector3D(10, -10, 0));

            // The vertical line x = 10 meets the full circle at (10,-10) and (10,10); only the
            // lower point lies on this arc.
            var hits = IntersectionCalculator.GetIntersectionsLineArc(
                new Point3D(10, -20, 0), new Point3D(10, 20, 0), Point3D.ZeroPoint3D, arc, true, 1e-7);

            Assert.Equal(new Point3D(10, -10, 0), Assert.Single(hits));

            // The same arc starting at (100,50): its vectors are relative to that start.
            var movedHits = IntersectionCalculator.GetIntersectionsLineArc(
                new Point3D(110, 30, 0), new Point3D(110, 70, 0), new Point3D(100, 50, 0), arc, true, 1e-7);

            Assert.Equal(new Point3D(110, 40, 0), Assert.Single(movedHits));
        }

        [Fact]
        public void LineStoppingShortOfTheCircleHitsNothing()
        {
            // The segment ends at x = -15, short of the circle at x = -10; with true the result is
            // limited to the segment, while with false the infinite line is used and both points
            // come back, in the order -10 then 10.
            var hits = IntersectionCalculator.GetIntersectionsLineCircle(
                new Point3D(-20, 0, 0), new Point3D(-15, 0, 0), 10, Point3D.ZeroPoint3D, true, 1e-7);
            var lineHits = IntersectionCalculator.GetIntersectionsLineCircle(
                new Point3D(-20, 0, 0), new Point3D(-15, 0, 0), 10, Point3D.ZeroPoint3D, false, 1e-7);

            Assert.Empty(hits);
            Assert.Equal(new[] { new Point3D(-10, 0, 0), new Point3D(10, 0, 0) }, lineHits);
        }

        [Fact]
        public void PlaneCutsTheFourEdgesOfABoxAcrossIt()
        {
            var box = new BoundingBox(new CoordinateSystem(new Point3D(0, 0, 0),
                new Pivot { X = new Vector3D(10, 0, 0), Y = new Vector3D(0, 20, 0), Z = new Vector3D(0, 0, 30) }));

            // The plane x = 4 crosses the four box edges that run along X, at y of 0 or 20 and z
            // of 0 or 30.
            var points = IntersectionCalculator.DetermineCutPoints(box, new Plane(Vector3D.UnitVectorX, new Point3D(4, 0, 0)));

            Assert.Equal(4, points.Count);
            Assert.All(points, p => Assert.Equal(4, p.X, 9));
            Assert.Contains(new Point3D(4, 20, 30), points);
        }
    }
}
