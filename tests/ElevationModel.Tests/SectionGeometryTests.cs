using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.Shared.LogiKal;
using Xunit;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Tests
{
    public sealed class SectionGeometryTests
    {
        [Fact]
        public void SectionGeometryIsReadFromTheCatalogueDrawings()
        {
            using var editor = new EditorElevation(1, 1, 1200, 1000);
            var dataAccessor = editor.Construction.ElevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
            ISectionGeometryProvider provider = new SectionGeometryProviderCache(new SectionGeometryProvider(Guid.NewGuid(), dataAccessor));
            // The frame section with a turn-tilt sash on its right side.
            var section = editor.Suite.Sections.Single(candidate => candidate.Side1.Sashtype == DatabaseSashType.Frame && candidate.Side2.Sashtype == DatabaseSashType.WindowInside);

            var frame = provider.ProvideSectionGeometry(section, false, ProfileUsageType.BaseProfile, 0, null);
            Assert.Equal("70.100", frame.SectionBlocks.Single().Name);
            Assert.Equal(60f, frame.SectionBlocks.CalculateBoundings().P1.X - frame.SectionBlocks.CalculateBoundings().P0.X, 3);
            // Every simplification level is there; a level the catalogue lacks borrows the next less simplified one.
            Assert.Equal(Enum.GetValues(typeof(LogiKalSimplificationLevel)).Length, frame.SectionBlocksSimplified.Count);
            Assert.Equal("70.100", frame.SectionBlocksSimplified[LogiKalSimplificationLevel.Five].Single().Name);
            Assert.Equal("70.100", frame.SectionBlocksSimplified[LogiKalSimplificationLevel.Original].Single().Name);

            // A mirrored instance is drawn mirrored about the axis.
            var mirrored = provider.ProvideSectionGeometry(section, true, ProfileUsageType.BaseProfile, 0, null);
            Assert.Equal(-frame.SectionBlocks.CalculateBoundings().P1.X, mirrored.SectionBlocks.CalculateBoundings().P0.X, 3);

            // The sash of side 2 is placed on its own axis, behind the frame and the overlap.
            var sash = provider.ProvideSectionGeometry(section, false, ProfileUsageType.SashProfile, 2, null);
            Assert.Equal("70.300", sash.SectionBlocks.Single().Name);
            Assert.All(sash.SectionContours.Values, contour => Assert.Equal((0f, 70f), (contour.Side1, contour.Side2)));
            Assert.Same(sash, provider.ProvideSectionGeometry(section, false, ProfileUsageType.SashProfile, 2, null));
        }
    }
}
