/*
 * Builds L2B and ELLELIA zip archives in the temp folder and imports them. WriteArchive writes
 * each named entry as UTF-8 without a byte-order mark. The XML helpers build the registry,
 * project, elevation and editor export documents that the two importers read. The L2B tests check
 * extraction into a scope directory and the mapping of categories, numbers, colours and fillings.
 * They also check that an archive without the registry, or with an entry path that leaves the
 * extraction folder, is refused, and that folder entries are accepted. The ELLELIA test checks the
 * imported construction, wall section, drawings and profile articles. Each test deletes its
 * archive in a finally block, after the import scope has been disposed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.Revit.Core.Tests
{
    /// <summary>
    /// The file import job's two formats (L2B from LogiKal, ELLELIA from the editor), built here as archives.
    /// </summary>
    public sealed class ImportTests
    {
        /// <summary>
        /// A fixed project guid, so the imported origin can be compared with the registry's
        /// ProjectGuid.
        /// </summary>
        private static readonly Guid ProjectGuid = new Guid("7a1c0b55-4f8e-4d4b-9a51-2f7c2c9d1e01");

        /// <summary>
        /// Returns the path of a new archive in the temp folder holding one entry per tuple, in the
        /// given order; the caller must delete the file.
        /// </summary>
        private static string WriteArchive(string extension, params (string Name, string Content)[] entries)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            using (var archive = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                foreach (var (name, content) in entries)
                {
                    // Disposing the writer closes the entry stream before the next entry is
                    // created; in Create mode ZipArchive allows only one open entry at a time.
                    using (var writer = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false)))
                    {
                        writer.Write(content);
                    }
                }
            }

            return file;
        }

        /// <summary>
        /// Every address field is present but empty except City, so the test can tell that
        /// addresses are read per role.
        /// </summary>
        private static XElement Address() =>
            new XElement("Address", new[] { "Salutation", "Name1", "Name2", "Street", "City", "Country", "Fao", "Phone1", "Phone2", "Telefax", "Email" }
                .Select(name => new XElement(name, name == "City" ? "Bremen" : string.Empty)));

        /// <summary>
        /// A Color element under the given side; the text "RAL " + r is its description.
        /// </summary>
        private static XElement Color(string side, int r, int g, int b, int type) =>
            new XElement(side, new XElement("Color", new XAttribute("R", r), new XAttribute("G", g), new XAttribute("B", b), new XAttribute("Type", type), "RAL " + r));

        /// <summary>
        /// A serialised L2B elevation with one frame profile and one insertion that holds a sash
        /// profile and two fillings, plus one unlinked instance. Width is passed as text so that
        /// decimal values such as 1000.25 can be checked. The UValue is marked finished and the
        /// UValueGlass is not; the test expects 1.3 for the first and null for the second.
        /// </summary>
        private static string L2BElevation(string name, int category, string width) =>
            new XElement("Elevation", new XAttribute("RevitID", "-1"), new XAttribute("ProfMemXml", name + ".xml"),
                new XElement("Name", name),
                new XElement("Guid", Guid.NewGuid()),
                new XElement("Category", category),
                new XElement("Width", width),
                new XElement("Height", "1250.5"),
                new XElement("System", "AWS 75"),
                new XElement("SystemType", "0"),
                new XElement("UValue", new XAttribute("Finished", "1"), "1.3"),
                new XElement("UValueGlass", new XAttribute("Finished", "0"), "0.7"),
                new XElement("ElementColor", Color("Inside", 255, 255, 255, 4), Color("Outside", 10, 20, 30, 4)),
                new XElement("Profiles",
                    new XElement("Profile", new XElement("ArticleKey", "470110"), new XElement("SupplierKey", "SC"), new XElement("Supplier", "Schüco"),
                        new XElement("Description", "Blendrahmen"), new XElement("ElementColor", Color("Inside", 1, 2, 3, 4)))),
                new XElement("Insertions",
                    new XElement("Insertion",
                        new XElement("Profiles",
                            new XElement("Profile", new XElement("ArticleKey", "470220"), new XElement("SupplierKey", "SC"), new XElement("Supplier", "Schüco"),
                                new XElement("Description", "Flügel"), new XElement("ElementColor"))),
                        new XElement("Fillings",
                            new XElement("Filling", new XElement("FillingType", "4"), new XElement("Glass", new XElement("Pane", "4"), new XElement("Spacer", "16"), new XElement("Pane", "4"))),
                            new XElement("Filling", new XElement("Glass"))))),
                new XElement("Instances",
                    new XElement("Instance", new XElement("Guid", Guid.NewGuid()), new XElement("Description", "Pos 1.1"),
                        new XElement("RevitLink", new XElement("IsLinked", "0"),
                            new XElement("LinkedElement", new XElement("RevitInstanceId", "-1"), new XElement("RevitInstanceUuid", string.Empty)))))).ToString();

        [Fact]
        public void L2BArchive_IsImportedIntoElevationModels()
        {
            // Project 1 points at Projects/1.xml, and the archive supplies that file below under a
            // backslash path.
            var registry = new XElement("ProjectRegistry", new XElement("Projects",
                new XElement("Project", new XAttribute("ID", "1"), new XAttribute("Location", "Projects/1.xml"),
                    new XElement("ProjectName", "Rathaus"), new XElement("ProjectGuid", ProjectGuid), new XElement("QuotationNumber", "A-17"),
                    new XElement("JobNumber", "J-4"), new XElement("PersonInCharge", "Ms. Berg"),
                    new XElement("Addresses", new[] { "Customer", "Project", "Shipping", "Architect" }.Select(role => new XElement(role, Address()))))));
            // The test expects this metadata to count as current, with IsDeprecated false.
            var metadata = new XElement("MetaInformation", new XElement("DocumentVersion", "1.12.0.0"), new XElement("ExportTimestamp", "2024-03-01T10:00:00"),
                new XElement("LogiKal", new XElement("FileVersion", "12.1"), new XElement("ProductVersion", "12.1.4")));
            // The project entry's name uses a backslash separator, and the import must still find
            // it at the registry's Projects/1.xml location.
            var file = WriteArchive(".L2B",
                ("Metadata.xml", metadata.ToString()),
                ("LogiKalExport.xml", registry.ToString()),
                ("Projects\\1.xml", "<Project><ElevationList>" + L2BElevation("Pos 1", 2, "1000.25") + L2BElevation("Pos 2", 1, "900") + "</ElevationList></Project>"));
            try
            {
                // The scope exposes the extraction directory and the imported elevations, and it
                // is disposed before the archive file is deleted.
                using (var scope = new L2BProjectImporter().ReadFromFile(file))
                {
                    Assert.True(Directory.Exists(scope.DirectoryLocation));
                    // Elevations keep their order from the project file.
                    Assert.Equal(new[] { "Pos 1", "Pos 2" }, scope.Content.Select(elevation => elevation.Name));

                    var elevation = scope.Content[0];
                    Assert.Equal("Rathaus", elevation.Project.ProjectName);
                    Assert.Equal("Bremen", elevation.Project.Addresses.Architect.City);
                    Assert.False(elevation.Project.Metadata.IsDeprecated());
                    // Category 2 maps to Window and category 1 to Door.
                    Assert.Equal(ElementClassification.Window, elevation.ElementClassification);
                    Assert.Equal(ElementClassification.Door, scope.Content[1].ElementClassification);
                    Assert.Equal(1000.25, elevation.Width);
                    // SystemType 0 is read as SeriesAlu.
                    Assert.Equal(LogiKalMaterialType.SeriesAlu, elevation.SystemType);
                    Assert.Equal(1.3, elevation.UValue);
                    // The glass value is given with Finished 0 and reads back as null.
                    Assert.Null(elevation.UgValue);
                    Assert.False(elevation.RevitLink.IsLinked);
                    // The origin carries the project guid from the registry, not the elevation's
                    // own guid.
                    Assert.Equal(ProjectGuid, ((LogiKalElementOrigin)elevation.ElementOrigin!).ProjectGuid);
                    Assert.Equal("Pos 1.1", Assert.Single(elevation.ElevationInstances).Description);

                    // A frame profile without its own outside colour takes the elevation's; a sash profile without colours takes both.
                    var frame = Assert.Single(elevation.ProfileArticles);
                    Assert.Equal(LogiKalProfileArticleType.BaseProfile, frame.ProfileArticleType);
                    // The frame keeps its own inside colour (1, 2, 3) and takes the elevation's
                    // outside colour (10, 20, 30).
                    Assert.Equal(System.Drawing.Color.FromArgb(1, 2, 3), frame.ElementColor.Inside.Color);
                    Assert.Equal(System.Drawing.Color.FromArgb(10, 20, 30), frame.ElementColor.Outside.Color);
                    var insertion = Assert.Single(elevation.Insertions);
                    var sash = Assert.Single(insertion.ProfileArticles);
                    Assert.Equal(LogiKalProfileArticleType.SashProfile, sash.ProfileArticleType);
                    // The sash's empty ElementColor falls back to the elevation's white inside
                    // colour.
                    Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 255), sash.ElementColor.Inside.Color);
                    Assert.Equal(2, insertion.Fillings.Count);
                    Assert.Equal(FillingType.Glass, insertion.Fillings[0].FillingType);
                    // FillingType 4 maps to Glass, while the filling with only an empty Glass
                    // element and no FillingType reads as Unknown.
                    Assert.Equal(FillingType.Unknown, insertion.Fillings[1].FillingType);
                    // PaneWidths lists the Pane values in order and leaves out the Spacer.
                    Assert.Equal(new[] { 4, 4 }, insertion.Fillings[0].PaneWidths);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void L2BArchive_WithoutExport_OrWithAnEntryLeavingItsFolder_IsRefused()
        {
            // An archive without LogiKalExport.xml.
            var withoutExport = WriteArchive(".L2B", ("Metadata.xml", "<MetaInformation />"));
            // An entry named with ../ would extract above the target folder; it comes before a
            // valid registry, so the path check must fire on its own.
            var escaping = WriteArchive(".L2B", ("../outside.xml", "<x />"), ("LogiKalExport.xml", "<ProjectRegistry><Projects /></ProjectRegistry>"));
            try
            {
                // Any exception is accepted for the missing registry, but the escaping entry must
                // raise InvalidDataException specifically.
                Assert.ThrowsAny<Exception>(() => new L2BProjectImporter().ReadFromFile(withoutExport));
                Assert.Throws<InvalidDataException>(() => new L2BProjectImporter().ReadFromFile(escaping));
            }
            finally
            {
                File.Delete(withoutExport);
                File.Delete(escaping);
            }
        }

        [Fact]
        public void L2BArchive_WithFolderEntries_IsImported()
        {
            // Many archiving tools store each folder as an entry of its own (a name ending in '/').
            var file = WriteArchive(".L2B", ("Projects/", string.Empty), ("LogiKalExport.xml", "<ProjectRegistry><Projects /></ProjectRegistry>"));
            try
            {
                using (var scope = new L2BProjectImporter().ReadFromFile(file))
                {
                    // The folder entry becomes a directory in the extraction folder, and the empty
                    // Projects registry gives no elevations.
                    Assert.True(Directory.Exists(Path.Combine(scope.DirectoryLocation, "Projects")));
                    Assert.Empty(scope.Content);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A File list of svg entries under the given names, as the editor registry lists them.
        /// </summary>
        private static XElement Files(params string[] names) =>
            new XElement("Files", names.Select(name => new XElement("File", new XAttribute("Type", "svg"), name)));

        /// <summary>
        /// A point at 0,0, used as a view's origin.
        /// </summary>
        private static XElement Origin() => new XElement("Origin", new XElement("Point", new XAttribute("X", "0"), new XAttribute("Y", "0")));

        /// <summary>
        /// One side of an editor colour; r is used for all three channels and in the description.
        /// </summary>
        private static XElement ColorSide(string orientation, int type, int r) =>
            new XElement("Color", new XAttribute("Orientation", orientation), new XAttribute("ColorType", type),
                new XElement("ColorValue", new XAttribute("R", r), new XAttribute("G", r), new XAttribute("B", r)), new XElement("ColorDescription", "RAL " + r));

        /// <summary>
        /// A grid section parameter; the section below carries its two profile keys as parameters 5
        /// and 6.
        /// </summary>
        private static XElement Parameter(int key, string value) =>
            new XElement("Parameter", new XAttribute("Key", key), new XAttribute("Value", value), new XAttribute("Name", "p" + key));

        [Fact]
        public void ElleliaArchive_IsImportedIntoAnElevationModel()
        {
            // The ids are cross-referenced: the edge joins both nodes and names the insertion as
            // Side1, and the insertion names the edge back. A mismatch here would leave the
            // insertion without a profile side.
            Guid n1 = Guid.NewGuid(), n2 = Guid.NewGuid(), edge = Guid.NewGuid(), insertion = Guid.NewGuid();
            // A wall section with total thickness 365, read back as Wallsection.TotalThickness,
            // and all eight distances set to 10.
            var wallsection = new XElement("Wallsection",
                new XElement("TotalThickness", "365"), new XElement("ThicknessInnerWall", "15"), new XElement("ThicknessOuterWall", "20"),
                new XElement("RebateDistance", new XAttribute("Side", "Inside"), "30"),
                new XElement("ConnectionBottomHeightToFFL", new XAttribute("Connection", "Floor"), "0"),
                new XElement("ConnectionTop", new XAttribute("Connection", "Wall"), "0"),
                new[] { "InsideLeft", "InsideRight", "InsideTop", "InsideBottom", "OutsideLeft", "OutsideRight", "OutsideTop", "OutsideBottom" }
                    .Select(side => new XElement("Distance" + side, "10")));
            // An editor export of one window: category 2, size 1230 by 1480, and filling 1 used by
            // the single insertion. It also holds a grid of one section and one edge between two
            // nodes, plus heat values and surfaces. The SeriesAlias becomes the imported System,
            // and ValueGlass 0.6 becomes the UgValue.
            var construction = new XElement("ELLELIAExport", new XElement("Elevation", new XAttribute("Category", "2"), new XAttribute("Name", "Fenster 1"),
                new XElement("Supplier", "Schüco"), new XElement("Series", "SC075 AWS 75"), new XElement("SeriesAlias", "AWS 75.SI+"),
                new XElement("Suite", new XElement("Name", "Fenster")),
                new XElement("Fillings", new XElement("Filling", new XAttribute("Id", "1"), new XAttribute("Type", "1"), new XElement("Pane", "6"), new XElement("Space", "16"), new XElement("Pane", "6"))),
                wallsection,
                new XElement("ColorDefaults", new XElement("BaseColor", ColorSide("Inside", 0, 250), ColorSide("Outside", 1, 40)), new XElement("InsertionColor")),
                new XElement("Comment", "Kommentar"), new XElement("Description", "Wohnen"),
                new XElement("ElevationSize", new XElement("Width", "1230"), new XElement("Height", "1480")),
                new XElement("Grid",
                    new XElement("Sections", new XElement("Section", new XAttribute("Id", "3"), Parameter(5, "SC07470110"), Parameter(6, "SC07470220"))),
                    new XElement("Nodes", new XElement("Node", new XAttribute("Id", n1), new XAttribute("Row", "0"), new XAttribute("Column", "0")),
                        new XElement("Node", new XAttribute("Id", n2), new XAttribute("Row", "0"), new XAttribute("Column", "1"))),
                    new XElement("Edges", new XElement("Edge", new XAttribute("Id", edge), new XAttribute("Side1", insertion), new XAttribute("Section", "3"), new XAttribute("Mirrored", "false"),
                        new XElement("Node", new XAttribute("Id", n1)), new XElement("Node", new XAttribute("Id", n2)))),
                    new XElement("Insertions", new XElement("Insertion", new XAttribute("Id", insertion), new XAttribute("FillingId", "1"),
                        new XElement("Edge", new XAttribute("Id", edge)), new XElement("ColorOverride")))),
                new XElement("HeatTransferValues", new XAttribute("HeatTransferCalculationEnabled", "true"),
                    new XElement("UValue", "1.1"), new XElement("ValueProfile", "1.4"), new XElement("ValueGlass", "0.6"),
                    new XElement("PsiGlass", "0.04"), new XElement("ValuePanel", "0.9"), new XElement("PsiPanel", "0.05")),
                new XElement("Surfaces", new XElement("SurfaceTotal", "1.82"), new XElement("SurfaceProfile", "0.5"), new XElement("SurfaceGlass", "1.32"), new XElement("SurfacePanel", "0"))));
            // One interior detail view, whose file lies under Drawings.
            var views = new XElement("DetailViews", new XElement("View", new XAttribute("InteriorPerspective", "true"), Origin(), Files("Drawings/detail-inside.svg")));
            // The registry naming which archive entries hold the construction, the views, the 3D
            // data and the preview; SimpleViews and ModelSection are present but empty.
            var registry = new XElement("SimpleAsBimFiles",
                new XElement("ConstructionXml", Files("Construction.xml")),
                views,
                new XElement("SimpleViews"),
                new XElement("ModelSection"),
                new XElement("Construction3DXml", Files("Profmem.xml")),
                new XElement("PreviewDrawings", new XElement("View", new XAttribute("InteriorPerspective", "false"),
                    new XElement("Files", new XElement("File", new XAttribute("Type", "svg"), new XAttribute("FileContent", "Plain2DBackView"), "Drawings/preview.svg")))));
            // The ProgramName is read back as the metadata's product name.
            var metadata = new XElement("MetaInformation", new XElement("Version", "4.0.0.0"), new XElement("ExportTimestamp", "2024-03-01T10:00:00"),
                new XElement("SimpleAsBim", new XElement("FileVersion", "4"), new XElement("ProductVersion", "4.2"), new XElement("Manufacturer", "NORDATOR"), new XElement("ProgramName", "ELLELIA")));
            // Every file the registry names is supplied, with forward-slash paths.
            var file = WriteArchive(".ELLELIA",
                ("MetaInformation.xml", metadata.ToString()),
                ("SimpleAsBim.xml", registry.ToString()),
                ("Construction.xml", construction.ToString()),
                ("Profmem.xml", "<Profmem />"),
                ("Drawings/detail-inside.svg", "<svg />"),
                ("Drawings/preview.svg", "<svg />"));
            try
            {
                using (var scope = new ElleliaProjectImporter().ReadFromFile(file))
                {
                    // The one Elevation in the construction gives exactly one imported elevation.
                    var elevation = Assert.Single(scope.Content);
                    Assert.Equal("Fenster 1", elevation.Name);
                    Assert.Equal("ELLELIA", elevation.Project.Metadata.ProductName);
                    Assert.False(elevation.Project.Metadata.IsDeprecated());
                    Assert.Equal(ElementClassification.Window, elevation.ElementClassification);
                    Assert.Equal(ElevationShape.Rectangular, elevation.ElevationShape);
                    Assert.Equal("AWS 75.SI+", elevation.System);
                    Assert.Equal(1480, elevation.ElevationSize.TotalSize.Height);
                    Assert.Equal(0.6, elevation.UgValue);
                    // With HeatTransferCalculationEnabled set in the export, the import is
                    // expected to report the U-values as approximated.
                    Assert.True(elevation.UValuesApproximated);
                    Assert.IsType<SimpleAsBimElementOrigin>(elevation.ElementOrigin);
                    Assert.Equal(365, elevation.Wallsection.TotalThickness);
                    // Profmem.xml is extracted to a real file, and the elevation keeps that file's
                    // path.
                    Assert.True(File.Exists(elevation.ProfmemXml));
                    // The preview comes from the PreviewDrawings view marked not interior, so it
                    // is placed on the outside drawings.
                    Assert.EndsWith("preview.svg", elevation.ElevationOutsideDrawings.PreviewSvg!.FileName);
                    // The single interior detail view becomes one technical drawing on the inside.
                    Assert.Single(elevation.ElevationInsideDrawings.TechnicalDrawings.Drawings);

                    // The frame article comes from the section's base profile (key without its four-letter series prefix),
                    // the insertion's profile from the side the insertion lies on.
                    var frame = Assert.Single(elevation.ProfileArticles);
                    Assert.Equal("470110", frame.ArticleKey);
                    // ColorType 1 on the outside base colour reads as Lamination.
                    Assert.Equal(LogiKalColorType.Lamination, frame.ElementColor.Outside.Type);
                    var sashInsertion = Assert.Single(elevation.Insertions);
                    Assert.Equal("470220", Assert.Single(sashInsertion.ProfileArticles).ArticleKey);
                    // The pane widths 6 and 6 come from filling 1, which the insertion references;
                    // the Space value is not counted as a pane.
                    Assert.Equal(new[] { 6, 6 }, Assert.Single(sashInsertion.Fillings).PaneWidths);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
