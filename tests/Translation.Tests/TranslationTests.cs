/*
 * These tests check the translation layer against sources built in memory by TranslationSources:
 * Localizable.strings text read through StreamLanguageSource, and DAT catalogues in a zip read
 * through DatLanguageSource. Each Translation is expected to look a key up as table and caption
 * number, fill "#1" from the arguments, and fall back to the text passed in. GlobalTranslation
 * holds one process-wide instance. GetInstance and GetDefaultInstance replace it and raise
 * ChangedTranslation, so the first test restores the default and unsubscribes before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telmelia.Framework.Translation.Exceptions;
using Xunit;

namespace Telmelia.Framework.Translation.Tests;

/// <summary>The editor's translation (002): sources read from streams, the global instance and its event.</summary>
public class TranslationTests
{
    [Fact]
    public void LanguageSwitchRaisesChangedTranslationAndLooksUpTheNewSources()
    {
        var english = new StreamLanguageSource(TranslationSources.Stream(TranslationSources.Strings(
            ("900.642", "Profiles"), ("900.626", "Series: #1"))));
        var german = new StreamLanguageSource(TranslationSources.Stream(TranslationSources.Strings(
            ("900.642", "Profile (de)"), ("900.641", "Gläser (de)"))));
        var received = new List<Translation>();
        // The handler records the new translation from each event, so the count shows one event
        // per switch of instance.
        ChangedTranslationEventHandler handler = arguments => received.Add(arguments.NewTranslation);
        GlobalTranslation.ChangedTranslation += handler;
        try
        {
            var translation = GlobalTranslation.GetInstance(english, german);

            Assert.Same(translation, GlobalTranslation.Instance);
            Assert.Equal(new[] { translation }, received);
            // The first source that holds the key wins, the next one fills what it lacks.
            Assert.Equal("Profiles", GlobalTranslation.Instance.Tx("Profile", 900, 642));
            Assert.Equal("Gläser (de)", GlobalTranslation.Instance.Tx("Gläser", tableId: 900, captionId: 641));
            // The English text "Series: #1" comes back with its placeholder replaced by the
            // argument "X1".
            Assert.Equal("Series: X1", GlobalTranslation.Instance.Tx("Serie: #1", 900, 626, "X1"));
            // A key no source holds gives the text passed in.
            Assert.Equal("Paneele", GlobalTranslation.Instance.Tx("Paneele", scopeId: 900, id: 780));

            // Switching back to the default instance must raise a second event, and 900.642 then
            // gives the text passed in.
            GlobalTranslation.GetDefaultInstance();

            Assert.Equal(2, received.Count);
            Assert.Same(GlobalTranslation.Instance, received[1]);
            Assert.Equal("Profile", GlobalTranslation.Instance.Tx("Profile", 900, 642));
        }
        finally
        {
            // Unsubscribing and restoring the default keeps this handler and the English and
            // German sources out of later tests, which share the global instance.
            GlobalTranslation.ChangedTranslation -= handler;
            GlobalTranslation.GetDefaultInstance();
        }
    }

    [Fact]
    public void TextsWithoutIdentifiersOrWithNamedKeysAreFilled()
    {
        var source = new StreamLanguageSource(TranslationSources.Stream(TranslationSources.Strings(("900.1", "x"))));
        var translation = new Translation(source);

        Assert.Equal("Maximaler Abstand 12 mm", translation.Tx("Maximaler Abstand #1 mm", "12"));
        // The source holds only 900.1, so the named key finds nothing and the passed text comes
        // back.
        Assert.Equal("DXF-Einstellungen", translation.Tx("DXF-Einstellungen", TranslationKeys.Export.Dxf.Header));
    }

    [Fact]
    public void EntriesAfterABlankLineAreRead()
    {
        var source = new StreamLanguageSource(TranslationSources.Stream(
            TranslationSources.Strings(("900.642", "Profiles")) + "\n" + TranslationSources.Strings(("900.641", "Glasses"))));

        Assert.Equal("Glasses", new Translation(source).Tx("Gläser", 900, 641));
    }

    [Fact]
    public void DatCatalogueIsReadFromItsZip()
    {
        byte[] dat = TranslationSources.Dat(
            (900, 642, null, "Profiles"),
            (900, 0, "Header", "DXF settings"),
            (900, 643, null, "   "));

        var translation = new Translation(new DatLanguageSource(new MemoryStream(TranslationSources.Zipped(dat))));

        Assert.Equal("Profiles", translation.Tx("Profile", 900, 642));
        // A blank text counts as missing.
        Assert.Equal("Datei", translation.Tx("Datei", 900, 643));
        // A Dat entry with an Index3 name is looked up by the key "900.Header" instead of by two
        // numbers.
        Assert.Equal("DXF settings", new DatLanguageSource(new MemoryStream(TranslationSources.Zipped(dat))).GetTranslationByKey("900.Header"));
    }

    [Theory]
    [InlineData("\"900.642\"\n")]
    [InlineData("\"900\"=\"Profile\";\n")]
    [InlineData("\"900.x\"=\"Profile\";\n")]
    [InlineData("\n\"900.642\"=\"Profile\";\n")]
    public void MalformedStringsAreRefused(string content)
    {
        Assert.Throws<TranslationException>(() => new StreamLanguageSource(TranslationSources.Stream(content)));
    }

    [Fact]
    public void EmptyStreamIsRefused()
    {
        // An empty stream fails with ArgumentException, not with the TranslationException that
        // malformed content raises.
        Assert.Throws<ArgumentException>(() => new StreamLanguageSource(new MemoryStream()));
    }
}
