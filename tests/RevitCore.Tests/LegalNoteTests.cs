using System.Linq;
using Telmelia.BIM.Revit.Core.Licenses;
using Xunit;

namespace Telmelia.BIM.Revit.Core.Tests
{
    /// <summary>
    /// The about box's third-party notes, read from the licence texts shipped in the assembly.
    /// </summary>
    public sealed class LegalNoteTests
    {
        [Fact]
        public void EachThirdPartyComponent_HasItsLicenceText()
        {
            var notes = LegalNoteFactory.Create().ToList();

            Assert.Equal(8, notes.Count);
            Assert.All(notes, note => Assert.False(string.IsNullOrWhiteSpace(note.Note)));
            Assert.StartsWith("Boost Software License", notes.Single(note => note.Name == "Clipper").Note);
            Assert.Equal(notes.Single(note => note.Name == "Newtonsoft.Json").Note, notes.Single(note => note.Name == "WixSharp").Note);
        }
    }
}
