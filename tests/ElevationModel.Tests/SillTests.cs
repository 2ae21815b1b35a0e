using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Xunit;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Tests
{
    public sealed class SillTests
    {
        [Fact]
        public void SillProfileAndLedgeRunUnderTheElevation()
        {
            using var editor = new EditorElevation(1, 2, 1200, 1000);
            var construction = editor.Construction;

            // As the editor's wall section dialog does: the payload is replaced in one transaction. The wall is split
            // and its exterior reaches 30 mm into the opening on its left side, so the ledge's end is pulled in by 30 mm.
            using (construction.TransactionHandler.CreateScoped("EditWallSection"))
            {
                construction.ElevationGridPayload = construction.ElevationGridPayload with
                {
                    SillInformation = new SillInformation(10, 0, true, 2, 5, 120, 0, 20, true, 40, 30),
                    WallInformation = new WallInformation(300, true, false, false, false, 0, 150, 0, 0, 0, 0, 150, 0, 0, -30, 0),
                };
                construction.TransactionHandler.Commit();
            }

            var sill = editor.Bridge.FenestrationElements.OfType<ProfileElement>().Where(profile => profile.ProfileUsageType == ProfileUsageType.Metal).ToArray();
            Assert.Equal(2, sill.Length);
            Assert.Equal(new Vector2(0, 0), sill[0].StartConnection.Location.Absolute);
            Assert.Equal(new Vector2(2000, 0), sill[0].EndConnection.Location.Absolute);
            Assert.Equal(new Vector2(1970, 0), sill[1].EndConnection.Location.Absolute);
            Assert.All(sill, profile => Assert.Equal(6, profile.SectionGeometry.SectionBlocksSimplified.Count));
        }
    }
}
