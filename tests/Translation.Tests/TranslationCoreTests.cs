/*
 * Builds a temporary directory holding an English .lproj catalogue and a zipped French catalogue,
 * then checks lookups through the static global instance and through TranslationFactory. Lookups
 * take the German source text plus a group and number, fall back through the requested languages,
 * and fill #n placeholders; "de" works without any file. Because GlobalTranslation is static, each
 * test that calls Init also adds its own ChangedTranslation handler and removes it again.
 */
namespace Telmelia.Framework.Translation.Tests;

// Inside the namespace, so these names come before those of Telmelia.Framework.Translation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telmelia.Framework.Translation.Core;
using Telmelia.Framework.Translation.Core.Interfaces;
using Telmelia.Framework.Translation.Core.Interfaces.Exceptions;
using Xunit;
using CoreGlobalTranslation = Telmelia.Framework.Translation.Core.Interfaces.GlobalTranslation;

/// <summary>
/// The plug-in's translation (001): languages found in a directory (".lproj" folders and
/// "lang&lt;id&gt;.dat" files), the global instance and its event.
/// </summary>
public sealed class TranslationCoreTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh directory that Dispose
    /// deletes with all its contents; tests that overwrite catalogues therefore do not affect each
    /// other.
    /// </summary>
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "TranslationCoreTests-" + Guid.NewGuid().ToString("N"));

    public TranslationCoreTests()
    {
        Directory.CreateDirectory(Path.Combine(_directory, "en.lproj"));
        // Keys combine group and number as "group.number", matching the Tx calls below; for
        // example, 1000.408 is group 1000, number 408.
        File.WriteAllText(Path.Combine(_directory, "en.lproj", "Localizable.strings"), TranslationSources.Strings(
            ("1000.408", "A serious error occurred!"),
            ("1000.60", "The unfinished elevation #1 cannot be imported."),
            ("99.200875", "English"),
            ("99.200876", "French")));
        // Language id 3 is French; the catalogue is zipped.
        File.WriteAllBytes(Path.Combine(_directory, "lang3.dat"), TranslationSources.Zipped(TranslationSources.Dat(
            (1000, 408, null, "Une erreur grave est survenue !"),
            (1000, 525, null, "Sélection"))));
    }

    public void Dispose() => Directory.Delete(_directory, true);

    [Fact]
    public void LanguageSwitchRaisesChangedTranslationAndFallsBackInOrder()
    {
        CoreGlobalTranslation.Init(_directory, false);
        var received = new List<ITranslationAccessor>();
        ChangedTranslationEventHandler handler = arguments => received.Add(arguments.NewTranslation);
        CoreGlobalTranslation.ChangedTranslation += handler;
        try
        {
            // Asks for English with French as the fallback, the order the lookups below rely on.
            var accessor = CoreGlobalTranslation.GetInstance("en", "fr");

            Assert.Same(accessor, CoreGlobalTranslation.Instance);
            Assert.Equal(new[] { accessor }, received);
            Assert.Equal("en", accessor.LanguageInformation.IsoCode);
            Assert.Equal("A serious error occurred!", accessor.Tx("Es ist ein schwerwiegender Fehler aufgetreten!", 1000, 408));
            // Missing in English, found in the French fallback.
            Assert.Equal("Sélection", accessor.Tx("Selektion", 1000, 525));
            // #1 is replaced by the first extra argument in the translated text as well.
            Assert.Equal("The unfinished elevation P-1 cannot be imported.", accessor.Tx("Die unfertige Position #1 kann nicht importiert werden.", 1000, 60, "P-1"));
            // Found nowhere: the source text, formatted.
            Assert.Equal("Kein Symbol P-1", accessor.Tx("Kein Symbol #1", 1000, 1, "P-1"));
            // The overload without group and number returns the source text with #1 filled.
            Assert.Equal("Notausgangspfeil (ISO 7010:E005/E006)", accessor.Tx("Notausgangspfeil #1", "(ISO 7010:E005/E006)"));

            // Switching to the source code language raises the event a second time and returns
            // texts unchanged.
            var german = CoreGlobalTranslation.GetInstance("de");

            Assert.Equal(2, received.Count);
            Assert.Same(german, received[1]);
            Assert.Equal("Es ist ein schwerwiegender Fehler aufgetreten!", german.Tx("Es ist ein schwerwiegender Fehler aufgetreten!", 1000, 408));
        }
        finally
        {
            // The event is static; removing the handler keeps later tests from adding to this
            // test's list.
            CoreGlobalTranslation.ChangedTranslation -= handler;
        }
    }

    [Fact]
    public void MissingLanguageThrowsWhenAskedToAndRaisesNoEvent()
    {
        CoreGlobalTranslation.Init(_directory, true);
        int events = 0;
        ChangedTranslationEventHandler handler = _ => events++;
        CoreGlobalTranslation.ChangedTranslation += handler;
        try
        {
            // Init with true makes an unknown language throw, and the throw happens before any
            // event is raised.
            Assert.Throws<LanguageNotFoundException>(() => CoreGlobalTranslation.GetInstance("it"));
            Assert.Equal(0, events);
            // The source code language needs no file.
            Assert.Equal("de", CoreGlobalTranslation.GetInstance("de").LanguageInformation.IsoCode);
        }
        finally
        {
            CoreGlobalTranslation.ChangedTranslation -= handler;
        }

        // Without the flag an unknown language falls back to the source code language.
        Assert.Equal("de", new TranslationFactory(_directory).CreateTranslationsAccessor("xx").LanguageInformation.IsoCode);
    }

    [Fact]
    public void LanguagesOfTheDirectoryAreListedWithTranslatedNames()
    {
        // Names are asked for in English; "de" is listed even though the directory has no file for
        // it.
        var languages = new TranslationFactory(_directory).CreateLanguageProvider().GetLanguages("en");

        Assert.Equal(
            new[] { "de:Deutsch", "en:English", "fr:French" },
            languages.Select(language => language.IsoCode + ":" + language.Name).OrderBy(x => x));
    }

    [Fact]
    public void LprojEntriesAfterABlankLineAreRead()
    {
        // Rewrites the English catalogue so the second entry follows a blank line; a reader that
        // stopped at the blank line would miss 1000.525.
        File.WriteAllText(Path.Combine(_directory, "en.lproj", "Localizable.strings"),
            TranslationSources.Strings(("1000.408", "A serious error occurred!")) + "\n" + TranslationSources.Strings(("1000.525", "Selection")));

        Assert.Equal("Selection", new TranslationFactory(_directory).CreateTranslationsAccessor("en").Tx("Selektion", 1000, 525));
    }

    [Fact]
    public void GZippedDatCatalogueIsRead()
    {
        // Replaces the zipped catalogue with a gzipped one for the same language id 3, so both
        // compressions are covered.
        File.WriteAllBytes(Path.Combine(_directory, "lang3.dat"), TranslationSources.GZipped(TranslationSources.Dat(
            (1000, 525, null, "Sélection"))));

        Assert.Equal("Sélection", new TranslationFactory(_directory).CreateTranslationsAccessor("fr").Tx("Selektion", 1000, 525));
    }

    /// <summary>
    /// #n takes the n-th argument counted from 1; #3 and #0 have no matching argument and stay as
    /// written, as does a # not followed by a digit.
    /// </summary>
    [Theory]
    [InlineData("#1 und #2", "a und b")]
    [InlineData("#2#1", "ba")]
    [InlineData("#3 und #0", "#3 und #0")]
    [InlineData("100# Prozent", "100# Prozent")]
    public void PlaceholdersAreFilledByNumber(string template, string expected)
    {
        Assert.Equal(expected, TxFormatter.Format(template, null, "a", "b"));
    }
}
