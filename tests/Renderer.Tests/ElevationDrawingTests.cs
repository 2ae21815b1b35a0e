using System.Drawing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Tests;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Renderer.Tests
{
    public sealed class ElevationDrawingTests : CatalogueConstruction
    {
        private static readonly Color Aluminium = Color.FromArgb(100, 100, 100);

        private static void AssertColor(Color expected, Color actual)
        {
            // PNG keeps colours unpremultiplied; a translucent colour comes back within a step or two.
            Assert.True(System.Math.Abs(expected.A - actual.A) <= 2 && System.Math.Abs(expected.R - actual.R) <= 2 &&
                        System.Math.Abs(expected.G - actual.G) <= 2 && System.Math.Abs(expected.B - actual.B) <= 2,
                $"Expected {expected}, drawn {actual}.");
        }

        [Fact]
        public void ProfilesAndGlassOfAnElevationAreDrawnWhereTheyLie()
        {
            // A fixed glazing 1000 wide and 1200 high: four frame profiles 60 wide around the glass.
            var construction = CreateConstruction(1, 1, 1200, 1000);

            using var drawing = new RenderedElevation(construction, SectionPerspective.Exterior, 0.25f);

            var profiles = drawing.Elements<ProfileRenderElement>();
            Assert.NotEmpty(profiles);
            foreach (var profile in profiles)
            {
                var box = profile.BoundingBox();
                AssertColor(profile.Color, drawing.PixelAt((box.P0 + box.P1) / 2));
            }
            Assert.Contains(profiles, profile => profile.BoundingBox().P0 == Vector2.Zero && profile.BoundingBox().P1 == new Vector2(60, 1200));
            AssertColor(Aluminium, drawing.PixelAt(new Vector2(30, 600)));

            // The glass lies between the frames in its translucent colour; beside the frame nothing is drawn.
            var glass = Assert.Single(drawing.Elements<FillingRenderElement>());
            Assert.Equal(new Vector2(60, 60), glass.BoundingBox().P0);
            AssertColor(glass.Color, drawing.PixelAt(new Vector2(250, 900)));
            Assert.Equal(0, drawing.PixelAt(new Vector2(-60, 600)).A);
        }

        [Fact]
        public void InteriorViewIsDrawnMirrored()
        {
            var construction = CreateConstruction(1, 1, 1200, 1000);

            using var exterior = new RenderedElevation(construction, SectionPerspective.Exterior, 0.25f);
            using var interior = new RenderedElevation(construction, SectionPerspective.Interior, 0.25f);

            var exteriorBoxes = exterior.Elements<ProfileRenderElement>().Select(profile => profile.BoundingBox())
                .Select(box => (-box.P1.X, box.P0.Y, -box.P0.X, box.P1.Y)).OrderBy(box => box).ToList();
            var interiorBoxes = interior.Elements<ProfileRenderElement>().Select(profile => profile.BoundingBox())
                .Select(box => (box.P0.X, box.P0.Y, box.P1.X, box.P1.Y)).OrderBy(box => box).ToList();
            Assert.Equal(exteriorBoxes, interiorBoxes);
            // The left frame seen from outside is the right one seen from inside.
            AssertColor(Aluminium, interior.PixelAt(new Vector2(-30, 600)));
            AssertColor(Assert.Single(interior.Elements<FillingRenderElement>()).Color, interior.PixelAt(new Vector2(-250, 900)));
        }

        [Fact]
        public void WarningIsDrawnOverASashSmallerThanItsRestriction()
        {
            // The suite's turn-tilt sash must be at least 400 wide; this one is far smaller.
            var construction = CreateConstruction(1, 1, 300, 300);
            var surfaces = construction.RootGrid.Elements.OfType<Surface>().ToList();
            Assert.Equal(ChangeInformationType.Changed, new ChangeSashTypeConstructionCommand(construction, SashType.TurnTiltInsideLeft, surfaces).Execute());

            using var drawing = new RenderedElevation(construction, SectionPerspective.Exterior, 0.5f);

            // The warning triangle (24 x 24, drawn ten times its size) is centred on the sash, over its profiles.
            var warning = Assert.Single(drawing.Elements<RestrictionRenderElement>());
            var box = warning.BoundingBox();
            Assert.Equal(new Vector2(240, 240), box.P1 - box.P0);
            var centre = (box.P0 + box.P1) / 2;
            AssertColor(Color.FromArgb(255, 204, 0), drawing.PixelAt(centre + new Vector2(-60, -70)));
            AssertColor(Color.Black, drawing.PixelAt(centre + new Vector2(0, 20)));
        }
    }
}
