/*
 * Round-trips the sample scene through the legacy XML format. Pm3DXmlWriter writes the tree into a
 * string, and Pm3DXmlParser reads that string back. The test then compares node identifiers, the
 * memory's translation, the profile's article, coating, axis and sections, and the glass with its
 * pane. Nodes below the memory are looked up by unique identifier, so their order among siblings
 * is not part of the check.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Machinings;
using Telmelia.BIM.Gdx.Exchange.LegacyXml.Reader;
using Telmelia.BIM.Gdx.Exchange.LegacyXml.Writer;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.Gdx.Tests
{
    public class LegacyXmlTests
    {
        [Fact]
        public void SceneWrittenAsLegacyXmlIsReadBackAsTheSameTree()
        {
            var root = Scenes.Elevation(new Vector3D(100, 200, 300), out var profileNode, out var paneNode);
            // Single() also asserts the shape Scenes.Elevation builds: one elevation under the
            // root and one memory under it.
            var elevation = root.Controller.Children.Single();
            var memory = elevation.Controller.Children.Single();
            // Scenes.Elevation hands out only the profile and pane nodes, so the glass node is
            // reached as the pane's parent.
            var glassNode = paneNode.Controller.Parent;

            var xml = new StringWriter();
            new Pm3DXmlWriter(xml, new XmlWriterSettings { Indent = true }).Write(root);
            var read = Pm3DXmlParser.CreateFrom(xml.ToString()).Read();

            var readElevation = Assert.Single(read.Controller.Children);
            Assert.Equal(elevation.UniqueIdentifier, readElevation.UniqueIdentifier);
            Assert.IsType<Elevation>(readElevation.Payload);
            var readMemory = Assert.Single(readElevation.Controller.Children);
            Assert.Equal(memory.UniqueIdentifier, readMemory.UniqueIdentifier);
            // The memory's matrix must come back with the offset passed to Scenes.Elevation as its
            // translation.
            Assert.Equal(new Vector3D(100, 200, 300), readMemory.Payload.Matrix.Translation);

            // The children indexer takes the written node's identifier, so this lookup also proves
            // that identifiers survive the round trip.
            var readProfile = Assert.IsType<ProfilePart>(readMemory.Controller.Children[profileNode.UniqueIdentifier].Payload);
            var profile = profileNode.Payload;
            Assert.Equal("SUPPLIER", readProfile.ArticleKey.Supplier);
            Assert.Equal("4711", readProfile.ArticleKey.Number);
            Assert.Equal(profile.Description, readProfile.Description);
            Assert.Equal(LogiKalProfileUseType.Frame, readProfile.ProfileUseType);
            Assert.Equal(Scenes.Coating, readProfile.Coatings.OutsideCoating);
            Assert.Equal(profile.Axis.Points, readProfile.Axis.Points);
            Assert.Equal(profile.SectionRepository.Id, readProfile.SectionRepository.Id);
            // Scenes.Profile stores only the Original level. The read section must match the
            // hollow rectangle within 1e-6.
            Assert.True(readProfile.SectionRepository.TryGetValue(LogiKalSimplificationLevel.Original, out var section));
            var polygon = Assert.Single(section.Polygons);
            Assert.True(polygon.AlmostEqual(Scenes.HollowRectangle(), 1e-6));
            // The coarsest level is made up from the detailed one: a box around the polygon.
            Assert.True(readProfile.SectionRepository.TryGetValue(LogiKalSimplificationLevel.Five, out var boxes));
            // Unlike the hollow original, the single polygon at level Five has no inner contours.
            Assert.Empty(Assert.Single(boxes.Polygons).InnerContours);

            var readGlass = Assert.IsType<Glass>(readMemory.Controller.Children[glassNode.UniqueIdentifier].Payload);
            Assert.Equal("4/16/4", readGlass.Name);
            Assert.Equal(8, readGlass.Thickness);
            // The pane is not looked up by identifier. It must be the only GlassPane payload among
            // the children of the node that owns the read glass.
            var readPane = readGlass.Owner.Controller.Children.Select(n => n.Payload).OfType<GlassPane>().Single();
            Assert.Equal(paneNode.Payload.ContourA.Points, readPane.ContourA.Points);
            Assert.Equal(paneNode.Payload.ContourB.Points, readPane.ContourB.Points);
        }
    }
}
