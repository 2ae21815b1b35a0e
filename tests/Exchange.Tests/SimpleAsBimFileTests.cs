/*
 * Tests the archive export by writing a window to a zip archive in the test's temp folder and
 * reading it back, comparing the result with what the writer returned. A helper repacks a written
 * archive with '\\' in its entry names, in its description's file list, or in both, and the reader
 * must still open it. A third test reads a plain elevation XML file, a missing file and a file
 * that fails validation. xUnit builds a new instance for each test, so each test gets its own
 * folder and its own window from CreateWindow.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Exchange.Tests
{
    public sealed class SimpleAsBimFileTests : ExchangeConstruction
    {
        /// <summary>
        /// Exports the base class's window with its two cross-section lines, the customization and
        /// the user settings. It returns the archive's path and hands back the writer's result, so
        /// the test can compare what was read against what was written.
        /// </summary>
        private string WriteArchive(out SimpleAsBimFileInformation written)
        {
            var file = Path.Combine(Directory, "Window.ELLELIA");
            written = SimpleAsBimFileWriter.ExportToFile(file, CreateWindow(), CrossSectionLines(), Customization, UserSettings);
            return file;
        }

        [Fact]
        public void ArchiveIsWrittenAndReadBack()
        {
            var file = WriteArchive(out var written);

            Assert.True(SimpleAsBimFileReader.TryImportFromFile(file, out var read));

            // The meta information carries the writer's current format version and the branding's
            // manufacturer.
            Assert.Equal(SimpleAsBimFileFormatDescription.CurrentFormatVersion, read.MetaInformation.FormatVersion);
            Assert.Equal(Customization.Branding.Manufacturer, read.MetaInformation.Manufacturer);
            // XElement has no value equality, so the XML trees are compared through their text.
            Assert.Equal(written.Construction3DXml.ToString(), read.Construction3DXml.ToString());
            var elevation = read.GetElevationFileInformation()!.GetElevationXml();
            // The archive's elevation XML is the Elevation child of the written construction XML,
            // and its Name attribute is the position set in CreateWindow.
            Assert.Equal(written.ConstructionXml.Element("Elevation")!.ToString(), elevation.ToString());
            Assert.Equal("Pos. 1", elevation.Attribute("Name")!.Value);

            // Entry names use the zip format's '/', and every drawing in the archive is a readable file.
            using var archive = ZipFile.OpenRead(file);
            var names = archive.Entries.Select(entry => entry.FullName).ToList();
            Assert.DoesNotContain(names, name => name.Contains('\\'));
            Assert.Contains("Files/ConstructionXml.xml", names);
            Assert.Contains("Files/WavefrontComplete.obj", names);
            // The window has four elevation views, and each one yields one SVG drawing.
            Assert.Equal(4, names.Count(name => name.EndsWith(".svg", StringComparison.Ordinal)));
            // Four elevation views, four cuts per cross-section line, one window swing drawing per side of the horizontal cut.
            Assert.Equal(4 + 2 * 4 + 2, names.Count(name => name.EndsWith(".dxf", StringComparison.Ordinal)));
            // This loop covers all 14 DXF entries counted above (4 + 8 + 2), and a drawing with no
            // entities fails the test.
            foreach (var entry in archive.Entries.Where(entry => entry.FullName.EndsWith(".dxf", StringComparison.Ordinal)))
            {
                using var stream = entry.Open();
                Assert.NotEmpty(DxfFile.Read(stream).Entities);
            }
        }

        /// <summary>
        /// The archive with its names joined by '\\' as Path.Combine does on Windows: in its entry names
        /// (written there) or in the file list of its description (re-packed by a zip tool that writes '/').
        /// </summary>
        private string Rewrite(string file, string name, bool backslashEntries, bool backslashPaths)
        {
            var rewritten = Path.Combine(Directory, name);
            using var source = ZipFile.OpenRead(file);
            // Create mode starts a new archive, and the entries are copied in the source's order.
            using var target = ZipFile.Open(rewritten, ZipArchiveMode.Create);
            foreach (var entry in source.Entries)
            {
                using var input = entry.Open();
                // For example, "Files/ConstructionXml.xml" becomes "Files\\ConstructionXml.xml"
                // when backslashEntries is set.
                using var output = target.CreateEntry(backslashEntries ? entry.FullName.Replace('/', '\\') : entry.FullName).Open();
                // The description is found by its name in the source archive, before any
                // rewriting. It is the only entry that is parsed and rewritten.
                if (entry.FullName == SimpleAsBimFileTree.SimpleAsBimEntryName)
                {
                    var description = XElement.Load(input);
                    // Every File element's text is rewritten; other elements of the description
                    // are saved unchanged.
                    foreach (var path in description.Descendants("File"))
                        path.Value = backslashPaths ? path.Value.Replace('/', '\\') : path.Value;
                    description.Save(output);
                }
                else
                {
                    // Every other entry is copied byte for byte.
                    input.CopyTo(output);
                }
            }
            return rewritten;
        }

        /// <summary>
        /// The three cases cover '\\' in the entry names only, in the file list only, and in both.
        /// The case with '/' everywhere is ArchiveWithBackslashNamesOpens' counterpart in the first
        /// test.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(true, true)]
        public void ArchiveWithBackslashNamesOpens(bool backslashEntries, bool backslashPaths)
        {
            var file = Rewrite(WriteArchive(out _), "Windows.ELLELIA", backslashEntries, backslashPaths);

            Assert.True(SimpleAsBimFileReader.TryImportFromFile(file, out var read));
            // The reader can only reach the elevation name through the description's file list.
            // Reaching it shows that the list's paths matched the entries despite the different
            // separators.
            Assert.Equal("Pos. 1", read.GetElevationFileInformation()!.GetElevationXml().Attribute("Name")!.Value);
        }

        [Fact]
        public void PlainElevationFileIsRead()
        {
            var file = Path.Combine(Directory, "Elevation.xml");
            // The exported elevation XML is saved as a file on its own, with no archive around it.
            var elevation = new ConstructionExporter(CreateWindow(), true).Export();
            elevation.Save(file);

            Assert.True(ElevationFileInformation.TryImportFromFile(file, out var information));
            Assert.Equal(elevation.ToString(), information.GetElevationXml().ToString());

            // A missing file makes the reader return false rather than throw.
            Assert.False(ElevationFileInformation.TryImportFromFile(Path.Combine(Directory, "Missing.xml"), out _));
            new XElement("Position").Save(file);
            // A file that exists but whose root element fails schema validation throws instead of
            // returning false. Callers must therefore handle both outcomes.
            Assert.Throws<XmlSchemaException>(() => ElevationFileInformation.TryImportFromFile(file, out _));
        }
    }
}
