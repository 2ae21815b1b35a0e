/*
 * Checks that the legal note factory yields exactly eleven notes, none with blank text, and that
 * one named note begins with its licence name.
 */
using System.Linq;
using Telmelia.BIM.ELLELIA.Core.Licenses;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Core.Tests;

public class LegalNoteTests
{
    [Fact]
    public void EveryThirdPartyNoteCarriesItsLicenceText()
    {
        var notes = LegalNoteFactory.Create().ToList();

        Assert.Equal(11, notes.Count);
        Assert.All(notes, note => Assert.False(string.IsNullOrWhiteSpace(note.Note)));
        Assert.StartsWith("Common Development and Distribution License", notes.Single(note => note.Name == "XBIM").Note);
    }
}
