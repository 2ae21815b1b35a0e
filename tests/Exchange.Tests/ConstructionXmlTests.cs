/*
 * Runs a window construction through construction XML. The first test validates the construction,
 * exports it, imports the result into an empty construction and compares the two by a sorted text
 * description, the elevation information and the suite's permanent GUID. The second test breaks
 * the exported XML two ways and has the schema reject both. It also checks that the importer fails
 * on a root element of another kind and leaves the construction as it was. CreateWindow and Group
 * come from the ExchangeConstruction base.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.Exchange.XsdValidation;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Exchange.Tests
{
    public sealed class ConstructionXmlTests : ExchangeConstruction
    {
        /// <summary>
        /// Import's system selector; this one always answers that no system was chosen.
        /// </summary>
        private static bool NoSystemSelected(Construction construction, out SystemContainer? systemContainer)
        {
            systemContainer = null;
            return false;
        }

        /// <summary>Each edge by its grid nodes, with its section and mirroring; each surface by its lower left node, with sash and filling.</summary>
        private static string Describe(Construction construction)
        {
            // Sorting the texts makes the comparison independent of element order in the grid. The
            // ! operators assume every edge has a section payload and every surface an insertion
            // payload.
            var edges = construction.RootGrid.Elements.OfType<Edge>()
                .Select(edge => $"{edge.StartNode}-{edge.EndNode}:{edge.GetPayload<SectionGridPayload>()!.SectionInstance.Section.Id}/{edge.GetPayload<SectionGridPayload>()!.SectionInstance.IsInstanceMirrored}")
                .OrderBy(text => text);
            var surfaces = construction.RootGrid.Elements.OfType<Surface>()
                .Select(surface => $"{surface.GetNodes().Min(node => node.X)}:{SashTypeOf(surface)}/{surface.GetPayload<InsertionGridPayload>()!.Filling.Id}")
                .OrderBy(text => text);
            // The absolute size is appended after "|", so a size change alone also makes two
            // descriptions differ.
            return string.Join(";", edges.Concat(surfaces)) + "|" + construction.Size.CalculateAbsolutes().GetSize();
        }

        [Fact]
        public void ConstructionIsExportedValidatedAndImportedBackUnchanged()
        {
            var construction = CreateWindow();

            // On failure, the validator's error message becomes the assertion message.
            Assert.True(new XmlFilesValidator(construction, true).IsConstructionXmlValid(out var errorMessage), errorMessage);

            var xml = new ConstructionExporter(construction, true).Export();
            var imported = new Construction();
            // The import runs against the base class's catalogue group.
            var result = new ConstructionImporter(imported, Group, true).Import(xml, NoSystemSelected);

            Assert.Equal(ConstructionImportState.Changed, result.ImportState);
            Assert.Equal(Describe(construction), Describe(imported));
            Assert.Equal(construction.ElevationGridPayload.ElevationInformation, imported.ElevationGridPayload.ElevationInformation);
            Assert.Equal(construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.PermanentGuid,
                imported.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.PermanentGuid);
        }

        [Fact]
        public void InvalidConstructionXmlIsRefused()
        {
            var xml = new ConstructionExporter(CreateWindow(), false).Export();
            // An edge that names a node the grid doesn't hold, and a grid without its sections.
            xml.Element("Grid")!.Element("Edges")!.Element("Edge")!.Element("Node")!.SetAttributeValue("Id", "{00000000-0000-0000-0000-000000000001}");
            // The copy is taken after the node id was changed, so withoutSections carries that
            // fault as well as the missing sections.
            var withoutSections = new XElement(xml);
            withoutSections.Element("Grid")!.Element("Sections")!.Remove();

            foreach (var invalid in new[] { xml, withoutSections })
            {
                // Each document is validated against a freshly opened schema stream, which is
                // disposed at the end of its iteration.
                using var schema = Resources.GetFileStream("Telmelia.BIM.ELLELIA.Exchange.XsdValidation.Schema.ConstructionXml.xsd");
                Assert.False(new XmlValidator().Validate(invalid.ToString(), schema, out var errorMessage));
                Assert.NotEmpty(errorMessage);
            }

            // The importer refuses an element of another kind and leaves the construction as it was.
            var construction = CreateWindow();
            var before = Describe(construction);
            // "Position" is not a construction element, so the import must fail before it touches
            // the grid.
            var result = new ConstructionImporter(construction, Group, true).Import(new XElement("Position"), NoSystemSelected);
            Assert.Equal(ConstructionImportState.Failed, result.ImportState);
            Assert.Equal(before, Describe(construction));
        }
    }
}
