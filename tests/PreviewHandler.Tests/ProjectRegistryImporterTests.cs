/*
 * Tests ProjectRegistryImporter on archives written by L2BFile and opened as entry streams through
 * ZipHelper. It checks which projects are kept, which fields are read, and that missing or
 * unparsable values stay null. It also checks that a drawing is found in the same archive folder
 * as the list that names it. When a named drawing is absent, ImportProjects throws
 * KeyNotFoundException rather than returning false.
 */
using System.Collections.Generic;
using Telmelia.BIM.Revit.PreviewHandler.Model;
using Telmelia.BIM.Revit.PreviewHandler.ZipUtil;
using Xunit;

namespace Telmelia.BIM.Revit.PreviewHandler.Tests;

public class ProjectRegistryImporterTests
{
    [Fact]
    public void L2BFileIsReadIntoProjectsAndElevationModels()
    {
        // Project 3 names "Elevations_3.xml", but no such list is added, so it must be left out of
        // the result.
        using var file = new L2BFile(
                L2BFile.Project("1", "Riverside", "Elevations_1.xml") +
                L2BFile.Project("2", "Annex", "P2/Elevations.xml") +
                L2BFile.Project("3", "No list", "Elevations_3.xml"))
            .ElevationList("Elevations_1.xml",
                L2BFile.Elevation("001", "001.svg",
                    "<UValue>1.3</UValue><Width>1230</Width><Height>1480</Height><Weight>123.07</Weight>" +
                    "<Supplier>Galmeza</Supplier><System>LK73</System>"),
                L2BFile.Elevation("002", null, "<Width>n/a</Width>"))
            .Drawing("001.svg", 100, 120)
            .ElevationList("P2/Elevations.xml", L2BFile.Elevation("D-01", "d01.svg"))
            .Drawing("P2/d01.svg", 40, 90);

        using var zip = new ZipHelper(file.Write());
        // Returns true and fills projects with the two projects whose lists exist, in registry
        // order.
        Assert.True(new ProjectRegistryImporter().ImportProjects(zip.ZipStreams, out var projects));

        // The project whose elevation list is not in the archive is left out.
        Assert.Equal(new[] { "Riverside", "Annex" }, new[] { projects[0].ProjectName, projects[1].ProjectName });
        Assert.Equal(("1", "Q-1", "J-1", "P-1"),
            (projects[0].Id, projects[0].QuotationNumber, projects[0].JobNumber, projects[0].PersonInCharge));

        var full = projects[0].ElevationModels[0];
        Assert.Equal(("Riverside", "001", "Galmeza", "LK73"), (full.ProjectName, full.ElevationName, full.Supplier, full.System));
        // Text values are parsed to nullable doubles; 123.07 keeps its decimals here.
        Assert.Equal(new double?[] { 1.3, 1230, 1480, 123.07 }, new[] { full.UValue, full.Width, full.Height, full.Weight });
        // The bitmap takes its size from the SVG's width and height attributes.
        Assert.Equal((100, 120), (full.Bitmap.Width, full.Bitmap.Height));

        // Missing or unreadable values stay null; the elevation is still read.
        var bare = projects[0].ElevationModels[1];
        Assert.Equal("002", bare.ElevationName);
        // The Width "n/a" can't be parsed, so it stays null instead of failing the elevation.
        Assert.Null(bare.Width);
        Assert.Null(bare.Supplier);
        Assert.Null(bare.Bitmap);

        // The drawing is looked up beside the elevation list that names it.
        var annex = Assert.Single(projects[1].ElevationModels);
        // The list "P2/Elevations.xml" names "d01.svg", and it is found as "P2/d01.svg".
        Assert.Equal((40, 90), (annex.Bitmap.Width, annex.Bitmap.Height));
    }

    [Fact]
    public void DrawingMissingFromTheArchiveAbortsTheImport()
    {
        using var file = new L2BFile(L2BFile.Project("1", "Riverside", "Elevations_1.xml"))
            .ElevationList("Elevations_1.xml", L2BFile.Elevation("001", "missing.svg"));

        using var zip = new ZipHelper(file.Write());
        // An elevation that names a drawing absent from the archive makes the lookup throw out of
        // ImportProjects.
        Assert.Throws<KeyNotFoundException>(() => new ProjectRegistryImporter().ImportProjects(zip.ZipStreams, out _));
    }
}
