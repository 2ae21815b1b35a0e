/*
 * Tests the L2B preview handler by doing the shell's part: it hands the handler a file written
 * with L2BFile, then inspects the returned control's cards and labels by control name. One test
 * covers the cards and their formatted values, and that resizing the pane to be wider than tall
 * switches to horizontal cards. Another covers an archive with no elevations. A third covers dark
 * and light themes, read from the user's AppsUseLightTheme registry value. The culture and the
 * registry value are changed for the test and then put back in finally blocks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SharpShell.SharpPreviewHandler;
using Telmelia.BIM.Revit.PreviewHandler.Views;
using Xunit;

namespace Telmelia.BIM.Revit.PreviewHandler.Tests;

public class L2BPreviewHandlerTests
{
    private const string PersonalizeKey = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

    /// <summary>Does the shell's part: hands the file to the handler and takes its preview control.</summary>
    private static PreviewHandlerControl Preview(string filePath)
    {
        // Initialize must get the file path before ShowPreview can build the control from it.
        var previewHandler = new L2BPreviewHandler();
        previewHandler.Initialize(filePath);
        return previewHandler.ShowPreview();
    }

    /// <summary>
    /// Searches only the direct children of the preview for the flow panel named flpCards, and
    /// returns its children in display order. Single fails if that panel is missing.
    /// </summary>
    private static List<Control> Cards(Control preview) =>
        preview.Controls.Find("flpCards", false).Single().Controls.Cast<Control>().ToList();

    /// <summary>
    /// The search is recursive, because the labels sit inside nested containers of the card.
    /// Exactly one control must carry the name.
    /// </summary>
    private static string Shown(Control card, string labelName) => card.Controls.Find(labelName, true).Single().Text;

    [Fact]
    public void PreviewHoldsOneCardPerNamedElevationWithItsValues()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        var uiCulture = Thread.CurrentThread.CurrentUICulture;
        // Invariant culture makes the numbers format with a dot, so 123.07 reads "123.1 kg"
        // whatever the machine's settings.
        Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        try
        {
            // Project 2 has an empty name, so its elevation "X" must get no card.
            using var file = new L2BFile(
                    L2BFile.Project("1", "Riverside", "Elevations_1.xml") +
                    L2BFile.Project("2", "", "Elevations_2.xml"))
                .ElevationList("Elevations_1.xml",
                    L2BFile.Elevation("001", "001.svg",
                        "<UValue>1.3</UValue><Width>1230</Width><Height>1480</Height><Weight>123.07</Weight>" +
                        "<Supplier>Galmeza</Supplier><System>LK73</System>"),
                    L2BFile.Elevation(null, null),
                    L2BFile.Elevation("002", null))
                .Drawing("001.svg", 100, 120)
                .ElevationList("Elevations_2.xml", L2BFile.Elevation("X", null));

            using var preview = Preview(file.Write());

            // The unnamed elevation and the project without a name get no card.
            var cards = Cards(preview);
            // Three elevations are in list 1 and one in list 2, but only "001" and "002" get
            // cards: the unnamed one and the elevation of the nameless project are skipped.
            Assert.Equal(new[] { "001", "002" },
                cards.Select(card => Assert.IsType<ElementDescriptionVerticalControl>(card).ElementDescriptionModel.ElevationName));

            var card = cards[0];
            // Values appear with units; Weight 123.07 is rounded to one decimal, giving "123.1
            // kg".
            Assert.Equal(
                new[] { "Riverside", "001", "1480 mm", "1230 mm", "123.1 kg", "Galmeza", "LK73", "1.3 W/(m²K)" },
                new[] { "lblProjectData", "lblPositionnameData", "lblHeightData", "lblWidthData", "lblWeightData", "lblManufacturerData", "lblSystemData", "lblUValueData" }
                    .Select(label => Shown(card, label)));
            // The image comes from the "001.svg" drawing named by the elevation.
            Assert.NotNull(((PictureBox)card.Controls.Find("pbWindow", true).Single()).Image);

            // Card "002" has no values, so each label shows a dash in place of the number or text.
            Assert.Equal(new[] { "- mm", "- kg", "-", "- W/(m²K)" },
                new[] { "lblHeightData", "lblWeightData", "lblManufacturerData", "lblUValueData" }.Select(label => Shown(cards[1], label)));

            // A pane wider than tall gets the same cards laid horizontally.
            preview.Size = new Size(900, 400);
            // Cards are looked up again after the resize because the control swaps in
            // ElementDescriptionHorizontalControl instances.
            Assert.Equal(new[] { "001", "002" },
                Cards(preview).Select(c => Assert.IsType<ElementDescriptionHorizontalControl>(c).ElementDescriptionModel.ElevationName));
        }
        finally
        {
            // Restoring both cultures keeps the change from leaking into other tests on this
            // thread.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }
    }

    [Fact]
    public void FileWithNoElevationsShowsNoCards()
    {
        // The project's list exists but is empty, so the preview must show no cards.
        using var file = new L2BFile(L2BFile.Project("1", "Riverside", "Elevations_1.xml"))
            .ElevationList("Elevations_1.xml");

        using var preview = Preview(file.Write());
        Assert.Empty(Cards(preview));
    }

    [Fact]
    public void DarkModeIsReadFromAppsUseLightTheme()
    {
        using var file = new L2BFile(L2BFile.Project("1", "Riverside", "Elevations_1.xml"))
            .ElevationList("Elevations_1.xml", L2BFile.Elevation("001", null));
        var filePath = file.Write();

        // null when either the key or the value is missing; the finally block relies on that to
        // decide between deleting and restoring.
        var previous = Registry.CurrentUser.OpenSubKey(PersonalizeKey)?.GetValue("AppsUseLightTheme");
        try
        {
            // Each preview reads the theme when it is built, so the value is set before each of
            // the two Preview calls.
            Registry.SetValue($@"HKEY_CURRENT_USER\{PersonalizeKey}", "AppsUseLightTheme", 0);
            using var dark = Preview(filePath);
            Registry.SetValue($@"HKEY_CURRENT_USER\{PersonalizeKey}", "AppsUseLightTheme", 1);
            using var light = Preview(filePath);

            // A dark theme gives a background brightness below one half, and a light theme one
            // above it.
            Assert.True(dark.BackColor.GetBrightness() < 0.5f);
            Assert.True(light.BackColor.GetBrightness() > 0.5f);
            // The cards' labels show in the dark theme's light text.
            Assert.True(Cards(dark)[0].Controls.Find("lblPositionnameData", true).Single().ForeColor.GetBrightness() > 0.5f);
        }
        finally
        {
            // Puts the user's setting back exactly: the value is deleted if it was absent before,
            // otherwise the old value is written again.
            using var key = Registry.CurrentUser.CreateSubKey(PersonalizeKey);
            if (previous == null)
                key.DeleteValue("AppsUseLightTheme", false);
            else
                key.SetValue("AppsUseLightTheme", previous);
        }
    }
}
