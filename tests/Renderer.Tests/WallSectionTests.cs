/*
 * Checks the wall-section renderer. RenderWallSection sets a wall and sill on a catalogue
 * construction in one committed transaction. It then collects the base profiles on the
 * construction's borders, lets the part factory choose a part controller, and returns the section
 * view's render elements as a list. One test counts the wall pieces, blocks and measurement labels
 * of a single wall, then rasterises the elements to show the walls are drawn as outlines only. The
 * other test splits the wall and expects two shells of different thickness per side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Tests;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Renderer.Tests
{
    public sealed class WallSectionTests : CatalogueConstruction
    {
        /// <summary>
        /// The wall section as the editor's wall-section view draws it: the base profiles on the construction's four
        /// borders collected, a part factory chosen for the construction's wall and sill, and the render factory
        /// placing the four parts.
        /// </summary>
        private IReadOnlyList<RenderElement> RenderWallSection(WallInformation wall)
        {
            var construction = CreateConstruction(1, 1, 1200, 1000);
            using (construction.TransactionHandler.CreateScoped("EditWallSection"))
            {
                // The payload is replaced as a whole by a `with` copy, and the copy is assigned
                // and committed inside the scoped transaction.
                construction.ElevationGridPayload = construction.ElevationGridPayload with
                {
                    WallInformation = wall,
                    SillInformation = new SillInformation(10, 20, true, 2, 5, 80, 10, 10, true, 40, 30)
                };
                construction.TransactionHandler.Commit();
            }

            var payload = construction.ElevationGridPayload;
            // Built from the committed payload's data accessor, the root grid and the absolute
            // sizes, so it sees the wall and sill just set.
            var collector = new WallSectionProfileCollector(payload.SystemContainer.Suite.DataAccessorContainer.DataAccessor,
                construction.RootGrid, construction.Size.CalculateAbsolutes());
            // The wall and sill settings together with the collected profiles decide which part
            // controller is created.
            var partFactory = WallSectionPartFactory.CreateControllerByConfiguration(payload.WallInformation, payload.SillInformation, collector.Collect());
            return new WallSectionRenderFactory(false).CreateRenderElements(partFactory, SectionPerspective.Section).ToList();
        }

        /// <summary>
        /// Sorts the measurement texts and joins them into one string, so the whole set of labels
        /// is compared at once; labels D, A and E give "ADE".
        /// </summary>
        private static string Labels(IEnumerable<RenderElement> elements) =>
            string.Concat(elements.OfType<WallMeasurementRenderElement>().Select(measurement => measurement.Text).OrderBy(text => text));

        [Fact]
        public void WallSectionDrawsTheWallBesideEachProfile()
        {
            // Same arguments as the split-wall test except the second, which is false here.
            var wall = new WallInformation(300, false, false, false, false, 20, 150, 10, 10, 10, 10, 100, 5, 5, 5, 5);

            var elements = RenderWallSection(wall);

            // One wall piece per side, DefaultWallHeight long and as strong as the wall, each beside its profile.
            var walls = elements.OfType<WallRenderElement>().ToList();
            Assert.Equal(4, walls.Count);
            // Each piece's sides are sorted ascending before the comparison, so the check holds
            // whether the piece stands upright or lies flat.
            Assert.All(walls, piece => Assert.Equal(new[] { 200f, 300f }, new[] { piece.BoundingBox().Width, piece.BoundingBox().Height }.OrderBy(v => v)));
            // The frame profile's three blocks on each side, and the sill's three under the bottom one.
            Assert.Equal(15, elements.OfType<BlockRenderElement>().Count());
            Assert.Equal("ADEGIKMNOP", Labels(elements));

            // Drawn by SkiaRenderCanvas: the wall outlines, the profiles and the labels; the walls are outlines only.
            var box = RenderElementBoundingBoxCalculator.Complete(elements);
            // Scale 1 with a 10-pixel margin, laid out the same way as RenderedElevation with its
            // Border; each element is then drawn on its own rather than through a container.
            var coordinateSystem = new RenderCoordinateSystem(1, 10 - box.P0.X, 10 + box.P1.Y);
            using var surface = SKSurface.Create(new SKImageInfo((int)box.Width + 20, (int)box.Height + 20));
            var canvas = new SkiaRenderCanvas(surface, coordinateSystem, new Dictionary<Guid, SKShader>());
            foreach (var element in elements)
                element.Draw(canvas);
            using var bitmap = canvas.ExportAsBitmap();

            var leftWall = walls.OrderBy(piece => piece.BoundingBox().P0.X).First().BoundingBox();
            Color At(Vector2 point)
            {
                var local = coordinateSystem.GlobalToLocal(point);
                return bitmap.GetPixel((int)local.X, (int)local.Y);
            }
            // A point 40 units inside the left wall's edge at mid-height must be fully
            // transparent, because the wall is not filled.
            Assert.Equal(0, At(new Vector2(leftWall.P0.X + 40, (leftWall.P0.Y + leftWall.P1.Y) / 2)).A);
            // The wall's top edge is sampled on three rows, from one below to one above, to allow
            // for the outline being rounded onto a neighbouring pixel row.
            Assert.True(Enumerable.Range(-1, 3).Any(dy => At(new Vector2(leftWall.P0.X + 100, leftWall.P1.Y + dy)).A > 0));
        }

        [Fact]
        public void SplitWallGetsAnInteriorAndAnExteriorShellPerSide()
        {
            var wall = new WallInformation(300, true, false, false, false, 20, 150, 10, 10, 10, 10, 100, 5, 5, 5, 5);

            var elements = RenderWallSection(wall);

            // The smaller side of each piece is its thickness.
            var shells = elements.OfType<WallRenderElement>().Select(piece => System.Math.Min(piece.BoundingBox().Width, piece.BoundingBox().Height)).ToList();
            Assert.Equal(8, shells.Count);
            // The two shell thicknesses, 150 and 100, equal the seventh and twelfth
            // WallInformation arguments.
            Assert.Equal(4, shells.Count(strength => strength == 150));
            Assert.Equal(4, shells.Count(strength => strength == 100));
            // Splitting the wall adds the labels B, C, F, H, J and L to those of the single wall.
            Assert.Equal("ABCDEFGHIJKLMNOP", Labels(elements));
        }
    }
}
