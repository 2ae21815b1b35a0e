/*
 * Checks that the compound world bounding-box calculator, with one part for profiles and one for
 * glass panes, encloses nodes where their parent profile memory moves them. It also checks that
 * chop-cut distances shorten a profile's box. Both tests build their scene with Scenes.Elevation
 * and compare only the lowest and highest corners of the returned box.
 */
using System.Linq;
using Telmelia.BIM.Gdx.Construction.Bounds;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.Gdx.Tests
{
    public class BoundsTests
    {
        /// <summary>
        /// The collection initializer adds one part per payload kind. Both tests share this one
        /// static instance.
        /// </summary>
        private static readonly CompoundWorldBoundingBoxCalculator Calculator = new CompoundWorldBoundingBoxCalculator
        {
            new ProfilePartNormedBoundingBoxCalculatorPart(),
            new GlassPaneNormedBoundingBoxCalculatorPart(),
        };

        [Fact]
        public void WorldBoxEnclosesProfileAndPaneWhereTheirParentPutsThem()
        {
            var root = Scenes.Elevation(new Vector3D(100, 200, 300), out var profileNode, out _);

            // The profile runs 1000 along X; its section lies across it (section X along Y,
            // section Y along Z). The pane spans 600 x 400 and is 8 thick.
            AssertBox(Calculator.Calculate(profileNode, LogiKalSimplificationLevel.Original),
                new Point3D(100, 200, 300), new Point3D(1100, 250, 380));
            // The root box is the union of profile and pane. The profile spans X 100..1100, Y
            // 200..250 and Z 300..380. The pane reaches Y 600 and Z 308. The union therefore runs
            // from (100, 200, 300) to (1100, 600, 380).
            AssertBox(Calculator.Calculate(root, LogiKalSimplificationLevel.Original),
                new Point3D(100, 200, 300), new Point3D(1100, 600, 380));
        }

        [Fact]
        public void ChopCutsShortenTheProfileBox()
        {
            var root = Scenes.Elevation(new Vector3D(0, 0, 0), out var profileNode, out _);
            // With no memory offset, cuts at 50 and 900 from the start leave X 50..900. The
            // section's 50 and 80 extents stay as they are.
            profileNode.Payload.StartChopCutDistanceFromStart = 50;
            profileNode.Payload.EndChopCutDistanceFromStart = 900;

            AssertBox(Calculator.Calculate(profileNode, LogiKalSimplificationLevel.Original),
                new Point3D(50, 0, 0), new Point3D(900, 50, 80));
        }

        /// <summary>
        /// Folding the vertices pairwise with Point3D.Min and Point3D.Max gives the extreme
        /// corners, so the order in which GetVertices returns them does not matter.
        /// </summary>
        private static void AssertBox(BoundingBox box, Point3D min, Point3D max)
        {
            Assert.NotNull(box);
            var vertices = box.GetVertices();
            Assert.Equal(min, vertices.Aggregate(Point3D.Min));
            Assert.Equal(max, vertices.Aggregate(Point3D.Max));
        }
    }
}
