/*
 * Checks that a customization file is read into the customization model. The shipped default file
 * is copied to a fresh temporary directory with two values changed, then loaded the way the
 * editor's start loads it.
 */
using System;
using System.IO;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.Shared.Serialization.IO;
using Telmelia.BIM.Shared.Serialization.Json;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Core.Tests;

public sealed class CustomizationTests : IDisposable
{
    /// <summary>
    /// A new directory per test instance, created in the constructor and removed with its contents
    /// in Dispose.
    /// </summary>
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "CustomizationTests-" + Guid.NewGuid().ToString("N"));

    public CustomizationTests() => Directory.CreateDirectory(_directory);

    public void Dispose() => Directory.Delete(_directory, true);

    /// <summary>Reads Customization.json of a customization directory the way the editor's start does.</summary>
    private static CustomizationModel Load(string customizationDirectory) =>
        new DeserializationFileReader(new JsonDeserializer()).ReadFromTextFile<CustomizationModel>(Path.Combine(customizationDirectory, "Customization.json"));

    [Fact]
    public void ShippedCustomizationIsReadIntoTheModel()
    {
        // The editor's default customization, with its manufacturer and a colour changed, so the
        // values can only come from the file.
        string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Customization", "Customization.json"));
        // Replace leaves the text unchanged when the searched string is absent, so the
        // manufacturer and colour asserts below also show that the shipped file still holds those
        // exact strings.
        string changed = shipped
            .Replace("\"NORDATOR\"", "\"ACME\"")
            .Replace("\"ComponentColors\": []", "\"ComponentColors\": [ { \"Name\": \"Rahmen\", \"HexValue\": \"#112233\" } ]");
        File.WriteAllText(Path.Combine(_directory, "Customization.json"), changed);

        CustomizationModel model = Load(_directory);

        Assert.Equal("ACME", model.Branding.Manufacturer);
        // The values not replaced here must come through unchanged from the shipped file.
        Assert.Equal("Simple-as-BIM", model.Branding.ProgramName);
        Assert.Equal("", model.Branding.BrandingLogo);
        Assert.Equal("0.0.0.0", model.Program.HostVersion);
        Assert.Equal(Guid.Empty, model.Program.Identifier);
        ComponentColor color = Assert.Single(model.Design.ComponentColors);
        Assert.Equal(("Rahmen", "#112233"), (color.Name, color.HexValue));
    }
}
