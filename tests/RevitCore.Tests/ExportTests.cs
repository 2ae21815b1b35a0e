/*
 * Exercises the B2L export. ExportAndReadBack writes elements through a zip exporter wrapping an
 * XML exporter with the generic shape builder, then reopens the archive. It requires a single
 * Export.xml entry and returns that entry's root, deleting the temporary file either way. The
 * tests cover the project header, grouping into one elevation per type, template ownership,
 * rectangular outlines, and type ids that stay stable across exports. They also cover an embedded
 * editor grid, the empty outline of a too-narrow element, refusal of an empty export, and unit
 * conversions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Xunit;

namespace Telmelia.BIM.Revit.Core.Tests
{
    /// <summary>
    /// The file export job: fenestration elements written as a B2L archive and read back.
    /// </summary>
    public sealed class ExportTests
    {
        /// <summary>
        /// One document shared by every element; its two levels produce the LevelList amount of 2.
        /// </summary>
        private static readonly ElementDocument Document = new ElementDocument(
            Guid.NewGuid(),
            new ElementProject(new ElementIdentifier(1, "p-1", "Project"), "Rathaus", "NORDATOR", string.Empty, "Haus A", "Ms. Berg", "17", string.Empty, "Stadt", string.Empty, string.Empty),
            new[] { new ElementLevel(new ElementIdentifier(311, "l-311", "EG"), 0, 0), new ElementLevel(new ElementIdentifier(312, "l-312", "OG"), 3000, 3000) });

        /// <summary>
        /// Builds an element whose ids derive from id and typeId: the level is always 311, and the
        /// family id is typeId + 1000 with the name "Familie " + typeId, which the export writes as
        /// the elevation name. Width and height default to 1230 and 1480.
        /// </summary>
        private static FenestrationElement<string> Element(long id, long typeId, ElementClassification classification, IElementOrigin origin, double width = 1230, double height = 1480) =>
            new FenestrationElement<string>("element " + id, Document, classification,
                new ElementIdentifier(id, "e-" + id, "Fenster " + id), ElementIdentifier.Empty, new ElementIdentifier(typeId, "t-" + typeId, "Typ " + typeId),
                new ElementIdentifier(311, "l-311", "EG"), new ElementIdentifier(typeId + 1000, "f-" + typeId, "Familie " + typeId), ElementIdentifier.Empty,
                origin, "M" + id, "T" + typeId, height, width, Guid.Empty, Guid.Empty, string.Empty, string.Empty, 1);

        private static XElement ExportAndReadBack(params ElevationXmlElement<string>[] elements)
        {
            // Only the generic shape builder is registered, so every outline in these tests comes
            // from it.
            var exporter = new ElevationZipExporter<string>(new ElevationXmlExporter<string>(new IElevationShapeBuilder<string>[] { new GenericElevationShapeBuilder<string>() }));
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".B2L");
            try
            {
                exporter.WriteToFile(file, elements);
                using (var archive = ZipFile.OpenRead(file))
                {
                    // Assert.Single also fails the test if the archive holds more than one entry.
                    var entry = Assert.Single(archive.Entries);
                    Assert.Equal("Export.xml", entry.FullName);
                    using (var stream = entry.Open())
                    {
                        // The root stays usable after the stream and file are gone, because
                        // XDocument.Load reads the whole document into memory.
                        return XDocument.Load(stream).Root!;
                    }
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Elements_AreWrittenAsB2L_OneElevationPerType()
        {
            // The origin's Guid and InstanceGuid are checked later against the written type and
            // instance.
            var logiKalOrigin = new LogiKalElementOrigin(Guid.NewGuid(), Guid.NewGuid(), Guid.Empty, Guid.Empty, Guid.Empty, Guid.NewGuid(), Guid.NewGuid());
            // Elements 501 and 502 share type 40 and end up in one elevation; 503 has type 41 and
            // its own size of 1010 by 2135.
            var root = ExportAndReadBack(
                new ElevationXmlElement<string>(Element(501, 40, ElementClassification.Window, logiKalOrigin), true),
                new ElevationXmlElement<string>(Element(502, 40, ElementClassification.Window, new UnknownElementOrigin()), false),
                new ElevationXmlElement<string>(Element(503, 41, ElementClassification.Door, new UnknownElementOrigin(), 1010, 2135), false));

            Assert.Equal("BIM_Model", root.Name.LocalName);
            var project = root.Element("ProjectInformation")!;
            Assert.Equal("Rathaus", (string)project.Attribute("Name"));
            Assert.Equal("2", (string)project.Element("LevelList")!.Attribute("Amount"));

            var elevations = project.Element("ElevationList")!.Elements("Elevation").ToList();
            Assert.Equal(2, elevations.Count);

            // The window type: its one explicitly exported instance is the template and its owner.
            var window = elevations[0];
            // The explicitly exported element 501 owns the type, so its id becomes the BIM_UID.
            Assert.Equal("501", (string)window.Attribute("BIM_UID"));
            Assert.Equal(((uint)ElementClassification.Window).ToString(), (string)window.Attribute("Category"));
            Assert.Equal("Familie 40", (string)window.Attribute("Name"));
            var type = window.Element("ElevationType")!;
            Assert.Equal("false", (string)type.Attribute("ExplicitExported"));
            Assert.Equal(logiKalOrigin.Guid.ToString("B"), (string)type.Element("ElevationGuid"));
            // Instances are listed in input order, with the owner first.
            Assert.Equal(new[] { "501", "502" }, type.Element("Instances")!.Elements("Instance").Select(i => (string)i.Element("Id")));
            Assert.Equal(logiKalOrigin.InstanceGuid.ToString("B"), (string)type.Element("Instances")!.Elements("Instance").First().Element("ElevationInstanceGuid"));

            // The door type has no explicit instance, and its outline is the element's rectangle: four corners, four edges.
            var door = elevations[1];
            // With no explicit instance the type has no owner, and BIM_UID is -1.
            Assert.Equal("-1", (string)door.Attribute("BIM_UID"));
            var grid = door.Element("Grid")!;
            var nodes = grid.Element("Nodes")!.Elements("Node").ToList();
            Assert.Equal(4, nodes.Count);
            // The corner at (1010, 2135) shows the outline spans the element's full width and
            // height.
            Assert.Contains(nodes, node => (string)node.Attribute("X") == "1010" && (string)node.Attribute("Y") == "2135");
            var nodeIds = new HashSet<string>(nodes.Select(node => (string)node.Attribute("Id")));
            var edges = grid.Element("Edges")!.Elements("Edge").ToList();
            Assert.Equal(4, edges.Count);
            // Every edge endpoint must refer to one of the four node ids.
            Assert.All(edges, edge => Assert.All(edge.Elements("Node"), node => Assert.Contains((string)node.Attribute("Id"), nodeIds)));

            // The type's unique id is derived from its Revit unique id, so a second export names it the same.
            var again = ExportAndReadBack(new ElevationXmlElement<string>(Element(503, 41, ElementClassification.Door, new UnknownElementOrigin()), true));
            var door2 = again.Element("ProjectInformation")!.Element("ElevationList")!.Element("Elevation")!;
            Assert.Equal((string)door.Attribute("UniqueID"), (string)door2.Attribute("UniqueID"));
            // Types 40 and 41 must not get the same UniqueID.
            Assert.NotEqual((string)window.Attribute("UniqueID"), (string)door.Attribute("UniqueID"));
        }

        [Fact]
        public void ElementFromTheEditor_IsWrittenWithItsOwnGrid()
        {
            // Grid XML stored in the element's origin, in the form the editor supplies it.
            var gridXml = "<Elevation Category=\"2\" Name=\"Fenster 1\"><Grid><Sections /></Grid></Elevation>";
            // Width and height are 0, yet the written grid still holds the Sections taken from the
            // origin's XML.
            var root = ExportAndReadBack(new ElevationXmlElement<string>(Element(601, 50, ElementClassification.Window, new SimpleAsBimElementOrigin(gridXml), 0, 0), true));

            var elevation = root.Element("ProjectInformation")!.Element("ElevationList")!.Element("Elevation")!;
            // ElevationType is written as the elevation's first child, ahead of the copied Grid.
            Assert.Equal("ElevationType", ((XElement)elevation.FirstNode!).Name.LocalName);
            Assert.NotNull(elevation.Element("Grid")!.Element("Sections"));
            Assert.Equal("601", (string)elevation.Attribute("BIM_UID"));
        }

        [Fact]
        public void ElementTooSmallForAnOutline_IsWrittenWithoutGrid_AndEmptyExportsAreRefused()
        {
            // A width of 1 with a height of 1480 yields a Grid whose Nodes element is empty.
            var root = ExportAndReadBack(new ElevationXmlElement<string>(Element(701, 60, ElementClassification.Window, new UnknownElementOrigin(), 1, 1480), true));
            var elevation = root.Element("ProjectInformation")!.Element("ElevationList")!.Element("Elevation")!;
            Assert.Empty(elevation.Element("Grid")!.Element("Nodes")!.Elements());

            // No shape builders are registered, and no elements are passed below.
            var exporter = new ElevationZipExporter<string>(new ElevationXmlExporter<string>(Array.Empty<IElevationShapeBuilder<string>>()));
            // WriteToStream with no elements must throw ArgumentException rather than write an
            // empty archive.
            Assert.Throws<ArgumentException>(() => exporter.WriteToStream(new MemoryStream()));
        }

        [Fact]
        public void Lengths_AndAreas_AreConvertedBetweenRevitAndMillimetres()
        {
            // Each conversion is checked to 9 decimal places; 1 foot is 304.8 mm, and 1 m² is
            // taken as exactly 10.764 ft².
            Assert.Equal(915, UnitConverter.FeetToMillimeter(UnitConverter.MillimeterToFeet(915)), 9);
            Assert.Equal(304.8, UnitConverter.FeetToMillimeter(1), 9);
            Assert.Equal(10.764, UnitConverter.SquareMeterToSquareFeet(1), 9);
            Assert.Equal(1, UnitConverter.SquareFeetToSquareMeter(10.764), 9);
            Assert.Equal(90, UnitConverter.RadianToDegree(UnitConverter.DegreeToRadian(90)), 9);
            Assert.Equal(Math.PI, UnitConverter.DegreeToRadian(180), 9);
        }
    }
}
