/*
 * Checks how the database layer reads the sample catalogue: suite definitions and parameters,
 * sections and their mirrored instances, filling assignments, profile blocks, colours and block
 * drawings. Each test instance builds its own SQLite file from the SQL scripts in a fresh
 * temporary directory and opens it as a group with one container. Dispose closes the group before
 * deleting the directory.
 */
using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Database.Tests
{
    public sealed class CatalogueSuiteTests : IDisposable
    {
        private readonly string _root = SampleCatalogue.CreateTemporaryDirectory();
        private readonly DataAccessorContainerGroup _group;
        private readonly IDataAccessor _dataAccessor;

        public CatalogueSuiteTests()
        {
            _group = new DataAccessorContainerGroupFactory(false).CreateFromFilename(SampleCatalogue.Create(Path.Combine(_root, "Catalogue.sqlite3")));
            // Single fails unless the group holds exactly one container, and every test reads
            // through that container's accessor.
            _dataAccessor = _group.DataAccessorContainers.Values.Single().DataAccessor;
        }

        public void Dispose()
        {
            // The group is disposed first because the directory being deleted holds its database
            // file.
            _group.Dispose();
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Single throws if no suite definition has the name, or if more than one does; the match
        /// is then loaded as a full suite.
        /// </summary>
        private Suite GetSuite(string name) =>
            _dataAccessor.GetSuiteBy(_dataAccessor.GetSuiteDefinitions().Single(definition => definition.Name == name));

        [Fact]
        public void SuiteIsReadWithSectionsProfilesAndFillings()
        {
            var suite = GetSuite("AL70 Window");

            Assert.Equal(1, suite.SuiteDefinition.FilterGroups.Single());
            Assert.Equal(new[] { "Aluminium", "70 mm" }, suite.SuiteDefinition.FilterParameters.Select(p => p.Name).ToArray());
            Assert.Equal("Sample Profiles", suite.SuiteParameters[DatabaseParameterType.SupplierFq].ParameterValue.Original);

            // Six sections, each also placed mirrored.
            Assert.Equal(6, suite.Sections.Count);
            Assert.Equal(12, suite.SectionInstances.Count);
            // The door flag is false here, and the door suite test below expects it to be true.
            Assert.True(suite.SuiteContent.ContainsWindow);
            Assert.True(suite.SuiteContent.ContainsMullion);
            Assert.False(suite.SuiteContent.ContainsDoor);

            // The glazing and the panel that share an id form one assignment; glazing defaults to fixed.
            var assignment = Assert.Single(suite.FillingAssignments);
            // There are two pane widths and one gap width, so the glazing lists one gap fewer than
            // it has panes.
            Assert.Equal(new[] { 4, 4 }, assignment.Glass!.PaneWidths);
            Assert.Equal(new[] { 16 }, assignment.Glass.GapWidths);
            Assert.Equal(FillingType.Panel, assignment.Panel!.FillingType);
            Assert.Equal(SashType.FixedInside, suite.GetDefaultSashType(assignment.Glass));
            Assert.Contains(SashType.TurnTiltInsideLeft, suite.UsedSashTypes[DatabaseSashType.WindowInside]);

            // A frame with fixed glazing on its right side is found for a vertical edge; its
            // mirrored instance serves the other side.
            var frames = suite.GetSections(Alignment.Vertical, DatabaseSashType.Frame, DatabaseSashType.FixedGlazingInside,
                FillingType.None, FillingType.Glass, assignment)[TypeOfProfile.BaseProfile];
            var frame = Assert.Single(frames);
            Assert.False(frame.IsInstanceMirrored);
            // Swapping the sides and the filling types of the vertical query gives exactly one
            // instance, and the predicate requires it to be mirrored.
            Assert.Single(suite.GetSections(Alignment.Horizontal, DatabaseSashType.FixedGlazingInside, DatabaseSashType.Frame,
                FillingType.Glass, FillingType.None, assignment)[TypeOfProfile.BaseProfile], instance => instance.IsInstanceMirrored);

            // Profiles: the main block of each section and the sash block of a sash side.
            var sashFrame = suite.Sections.Single(section => section.Side2.Sashtype == DatabaseSashType.WindowInside && section.Side1.Sashtype == DatabaseSashType.Frame);
            Assert.Equal(1, sashFrame.Profile);
            Assert.Equal(3, sashFrame.Side2.Profile);
            // The frame side reports -1, where the sash side reports its sash block 3.
            Assert.Equal(-1, sashFrame.Side1.Profile);
            Assert.Equal(110f, sashFrame.GetTotalWidth());
            // The sash side holds four restrictions, each with a minimum width of 400.
            Assert.Equal(new[] { 400f, 400f, 400f, 400f }, sashFrame.Side2.RestrictionSet.Select(r => r.MinimumWidth).ToArray());
            Assert.True(sashFrame.Side1.RelationTo(4, true));
            Assert.Equal(3, sashFrame.BlockRefsSimplified[Shared.LogiKal.LogiKalSimplificationLevel.One].Count());

            // RAL colours, as the suite has no foil.
            Assert.Equal(new[] { "RAL 7016", "RAL 9005", "RAL 9016" }, suite.Colors.Select(c => c.DisplayableName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void ProfileDrawingIsReadFromItsPolylines()
        {
            // Blocks are fetched by numeric id, and id 2 holds the drawing checked below.
            var mullion = _dataAccessor.GetBlockBy(2);

            Assert.Equal("70.200", mullion.Name);
            // The outline is closed: four edges, the last one ending where the first one starts.
            var outline = Assert.Single(mullion.Elements.OfType<Polygon>()).Elements;
            Assert.Equal(4, outline.Count);
            Assert.Equal(outline.First().StartPoint, outline.Last().EndPoint);
            // The glass points come in pairs, two on side 1 and two on side 2, in this read order.
            Assert.Equal(new[] { 1, 1, 2, 2 }, mullion.Elements.OfType<GlassPoint>().Select(p => p.GlassPointSide).ToArray());
            Assert.Single(mullion.Elements.OfType<GlassSeparator>());
            // Assert.Throws matches the exact type, so an unknown id must raise a plain Exception
            // and not a derived one.
            Assert.Throws<Exception>(() => _dataAccessor.GetBlockBy(99));
        }

        [Fact]
        public void DoorSuiteIsProtectedAndHasItsFoilAndThreshold()
        {
            var suite = GetSuite("AL75 Door");

            // License is a flag set: the door suite has Protected set and Public cleared.
            Assert.True(suite.SuiteDefinition.License.HasFlag(LicenseMode.Protected) && !suite.SuiteDefinition.License.HasFlag(LicenseMode.Public));
            var foil = Assert.IsType<FoilColor>(Assert.Single(suite.Colors));
            Assert.Equal("Golden Oak", foil.DisplayableName);
            // A foil without an image gives no texture.
            Assert.Null(foil.CreateTexture());

            var door = suite.Sections.Single(section => section.Side2.Sashtype == DatabaseSashType.DoorInside);
            // The single inside-door section reports the bottom profile type and bottom block 7.
            Assert.Equal(TypeOfProfile.BottomProfile, door.GetTypeOfProfile());
            Assert.Equal(7, door.BottomProfile);
            Assert.True(suite.SuiteContent.ContainsDoor);
        }
    }
}
