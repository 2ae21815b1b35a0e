/*
 * Checks the user settings manager working in a temporary directory per test. Defaults stay when
 * no file exists, and values written to UserSettings.json are read back by a second manager.
 * Dictionary keys keep matching without regard to case, a clone does not share its templates, and
 * a missing directory is refused.
 */
using System;
using System.IO;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Core.Tests;

public sealed class SettingsTests : IDisposable
{
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "SettingsTests-" + Guid.NewGuid().ToString("N"));

    public SettingsTests() => Directory.CreateDirectory(_directory);

    public void Dispose() => Directory.Delete(_directory, true);

    [Fact]
    public void UserSettingsAreWrittenAndReadBack()
    {
        // The manager is bound to the directory, and the factory chooses the file name, as the
        // check for UserSettings.json below shows.
        var settingsManager = SettingsManagerFactory.CreateDefault<UserSettings>(_directory);
        // No file yet: the defaults stay.
        Assert.False(settingsManager.TryRead());
        Assert.Equal(100, settingsManager.Settings.GeneralSettings.StepSizeInMillimeter);

        UserSettings settings = settingsManager.Settings;
        settings.GeneralSettings.Language = "en";
        settings.GeneralSettings.StepSizeInMillimeter = 50;
        // One change per settings section, so a section that is not written or read back fails its
        // own assert below.
        settings.FileSettings.RecentFiles.Add(@"C:\Positionen\P-1.ELLELIA");
        settings.ShowAgainSettings.ShowAgainStatus["SuiteChoice"] = false;
        settings.WallSectionSettings.WallSectionTemplates["Standard"] = new WallSectionTemplateSettings { OverallStrength = 365, SillLedgeAvailable = true, SillLedgeDepth = 40 };
        settings.ColorSettings.BaseColorInside.ColorHex = "#FFFFFF";
        settings.ColorSettings.ColorLock = 2;
        settings.ExportSettings.PdfFormat = 3;
        settingsManager.Write();

        Assert.True(File.Exists(Path.Combine(_directory, "UserSettings.json")));

        // A second manager, so the values below can only come from the file and not from the first
        // manager's objects.
        var readManager = SettingsManagerFactory.CreateDefault<UserSettings>(_directory);
        Assert.True(readManager.TryRead());
        UserSettings read = readManager.Settings;
        Assert.Equal("en", read.GeneralSettings.Language);
        Assert.Equal(50, read.GeneralSettings.StepSizeInMillimeter);
        Assert.Equal(new[] { @"C:\Positionen\P-1.ELLELIA" }, read.FileSettings.RecentFiles);
        // Keys still compare without regard to case after reading.
        Assert.False(read.ShowAgainSettings.ShowAgainStatus["suitechoice"]);
        WallSectionTemplateSettings template = read.WallSectionSettings.WallSectionTemplates["STANDARD"];
        Assert.Equal((365, true, 40), (template.OverallStrength, template.SillLedgeAvailable, template.SillLedgeDepth));
        Assert.Equal("#FFFFFF", read.ColorSettings.BaseColorInside.ColorHex);
        Assert.Equal(2, read.ColorSettings.ColorLock);
        Assert.Equal(3, read.ExportSettings.PdfFormat);
    }

    [Fact]
    public void ClonedSettingsDoNotShareTheirTemplates()
    {
        var settings = new UserSettings();
        settings.WallSectionSettings.WallSectionTemplates["Standard"] = new WallSectionTemplateSettings { OverallStrength = 365 };

        // The clone is set to 240 while the original must keep 365, which holds only if the
        // template object was copied rather than shared.
        UserSettings clone = settings.Clone();
        clone.WallSectionSettings.WallSectionTemplates["Standard"].OverallStrength = 240;

        Assert.Equal(365, settings.WallSectionSettings.WallSectionTemplates["Standard"].OverallStrength);
    }

    [Fact]
    public void MissingSettingsDirectoryIsRefused()
    {
        // The refusal comes at creation, before any read or write.
        Assert.Throws<DirectoryNotFoundException>(() => SettingsManagerFactory.CreateDefault<UserSettings>(Path.Combine(_directory, "missing")));
    }
}
