/*
 * Checks three exports of a window made by the inherited CreateWindow: the SVG elevation, bitmaps
 * drawn from render elements, and a GeoGebra command built from the grid. Expected counts and
 * positions come from the same construction's render elements or grid data, not from fixed
 * figures. The bitmap test works out its own pixel mapping from the render elements' bounding box.
 * The GeoGebra test formats its expected text with the invariant culture, so the check holds under
 * any culture.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using Svg;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.Exchange.Geogebra;
using Telmelia.BIM.ELLELIA.Exchange.SvgExport;
using Telmelia.BIM.ELLELIA.Renderer.Helper;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Exchange.Tests
{
    public sealed class DrawingTests : ExchangeConstruction
    {
        [Fact]
        public void SvgElevationIsDrawnWithinItsMaximumSize()
        {
            var construction = CreateWindow();
            var renderElements = new RenderElementExporter(construction, CrossSectionLines()).GetRenderElements(SectionPerspective.Exterior, SymbolView.HandleBasedEurope).RenderElements;
            var exporter = new SvgElevationExporter(construction, CrossSectionLines())
            {
                SectionPerspective = SectionPerspective.Exterior,
                SymbolView = SymbolView.HandleBasedEurope,
                MaxWidth = 200,
                MaxHeight = 200,
            };

            var document = new SvgDocument();
            foreach (var element in exporter.CreateDrawing())
                document.Children.Add(element);
            using var stream = new MemoryStream();
            document.Write(stream, true);
            // Rewinds the stream just written; without this the reader would start at its end and
            // find no document.
            stream.Position = 0;
            // Ignore lets XmlReader load the output even if it carries a DOCTYPE, which the
            // default setting would refuse with an exception.
            var svg = XElement.Load(System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore }));

            // One polygon per profile and filling, one group of lines per opening symbol.
            XNamespace ns = "http://www.w3.org/2000/svg";
            var polygons = svg.Descendants(ns + "polygon").ToList();
            Assert.Equal(renderElements.Count(element => element is ProfileRenderElement or FillingRenderElement), polygons.Count);
            // Elements, not Descendants: only groups directly under the root are counted, one per
            // symbol, so no other top-level group may appear.
            Assert.Equal(renderElements.OfType<SymbolRenderElement>().Count(), svg.Elements(ns + "g").Count());
            // The window is 1600 wide and 1480 high: scaled to 200 wide, the height follows.
            var coordinates = polygons.SelectMany(polygon => polygon.Attribute("points")!.Value.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                .Select(value => float.Parse(value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            // 1600 × 0.125 = 200 and 1480 × 0.125 = 185, so the smallest coordinate sits at the
            // origin and the largest equals the width; the 0.01 tolerance covers float rounding.
            Assert.InRange(coordinates.Min(), -0.01f, 0.01f);
            Assert.InRange(coordinates.Max(), 199.99f, 200.01f);
        }

        [Fact]
        public void RenderElementsAreDrawnToABitmapWhereTheProfilesAre()
        {
            var result = new RenderElementExporter(CreateWindow(), CrossSectionLines()) { CreateMeasureLines = false, CreateSymbols = false, CreateCrossSectionLines = false }
                .GetRenderElements(SectionPerspective.Exterior, SymbolView.HandleBasedEurope);
            var elements = result.RenderElements;
            var profiles = elements.OfType<ProfileRenderElement>().ToList();
            Assert.NotEmpty(profiles);

            using var bitmap = ImageFactory.ExportAsBitmap(elements, 400, 400);

            // Drawing coordinates map to pixels from the upper left corner of the bounding box, at one scale.
            var bounds = RenderElementBoundingBoxCalculator.Complete(elements);
            // Both sides must fit, so the smaller ratio wins; for example, a 1600 by 1480 box
            // gives min(0.25, 0.27) = 0.25 pixels per unit.
            var scale = System.Math.Min(400 / bounds.Width, 400 / bounds.Height);
            // Bitmap rows grow downward while drawing Y grows upward, so Y is measured down from
            // the top edge P1.Y.
            Color PixelAt(Vector2 point) => bitmap.GetPixel((int)((point.X - bounds.P0.X) * scale), (int)((bounds.P1.Y - point.Y) * scale));

            // The middle of the frame's left bar carries the profile's colour; the space below the
            // drawing (the window is wider than high, the bitmap square) stays empty.
            var leftBar = profiles.OrderBy(profile => profile.Contour.Average(point => point.X)).First();
            var middle = new Vector2(leftBar.Contour.Average(point => point.X), leftBar.Contour.Average(point => point.Y));
            var pixel = PixelAt(middle);
            Assert.Equal(255, pixel.A);
            Assert.Equal(leftBar.Color.ToArgb() & 0xFFFFFF, pixel.ToArgb() & 0xFFFFFF);
            // Pixel (200, 399) is the middle of the bottom row; with a width-bound scale the
            // drawing ends above it, so it stays fully transparent.
            Assert.Equal(0, bitmap.GetPixel(200, 399).A);

            // At a fixed scale (the report's cross sections) the drawing stands inside the border.
            using var scaled = ImageFactory.ExportAsBitmapByScale(elements, 20, 1);
            // This mapping uses one pixel per unit plus a 20-pixel offset, matching the arguments
            // 20 and 1 passed above.
            var scaledY = (int)(bounds.P1.Y - middle.Y) + 20;
            Assert.Equal(leftBar.Color.ToArgb() & 0xFFFFFF, scaled.GetPixel((int)(middle.X - bounds.P0.X) + 20, scaledY).ToArgb() & 0xFFFFFF);
            // Column 10 lies inside the 20-pixel border left of the drawing, so nothing is painted
            // there.
            Assert.Equal(0, scaled.GetPixel(10, scaledY).A);
        }

        [Fact]
        public void GeogebraCommandHoldsAVectorPerGridEdge()
        {
            var construction = CreateWindow();
            var absolutes = construction.Size.CalculateAbsolutes();
            var edges = construction.RootGrid.Elements.OfType<Edge>().ToList();

            var command = GridGeogebraCommandBuilder.CreateCommand(absolutes, edges);

            Assert.StartsWith("Execute({\"V0_{", command);
            Assert.EndsWith("\"})", command);
            // Splitting on "Vector[" yields one more piece than there are occurrences, so
            // subtracting one counts the vectors.
            Assert.Equal(edges.Count, command.Split(new[] { "Vector[" }, System.StringSplitOptions.None).Length - 1);
            foreach (var edge in edges)
            {
                var start = absolutes[edge.StartNode];
                var end = absolutes[edge.EndNode];
                Assert.Contains(FormattableString($"Vector[({start.X}, {start.Y}),({end.X}, {end.Y})]"), command);
            }
        }

        /// <summary>
        /// Formats interpolated text with the invariant culture; a plain string parameter would
        /// already have been formatted with the current culture.
        /// </summary>
        private static string FormattableString(System.FormattableString text) => System.FormattableString.Invariant(text);
    }
}
