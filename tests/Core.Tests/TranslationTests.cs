/*
 * Checks the process-wide translation. A translator fills it from language streams and raises one
 * change event, and the language setter maps requested culture names to a supported language,
 * falling back to the default one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Telmelia.BIM.ELLELIA.Core.Translations;
using Telmelia.Framework.Translation;
using Xunit;

// The tests change the process-wide translation, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telmelia.BIM.ELLELIA.Core.Tests;

public class TranslationTests
{
    [Fact]
    public void TranslatorLoadsLanguageStreamsIntoTheGlobalTranslation()
    {
        var received = new List<Translation>();
        ChangedTranslationEventHandler handler = arguments => received.Add(arguments.NewTranslation);
        GlobalTranslation.ChangedTranslation += handler;
        try
        {
            // Both streams hold the key 900.620, and the first stream's value wins; 900.650 exists
            // only in the second stream and is taken from there.
            var english = new MemoryStream(Encoding.UTF8.GetBytes("\"900.620\"=\"None\";\n"));
            var fallback = new MemoryStream(Encoding.UTF8.GetBytes("\"900.620\"=\"-\";\n\"900.650\"=\"Standard (en)\";\n"));

            new Translator().ApplyLanguages(new Stream[] { english, fallback });

            Assert.Same(GlobalTranslation.Instance, Assert.Single(received));
            // The section and number arguments select the key from the streams; the text passed in
            // is not what comes back.
            Assert.Equal("None", GlobalTranslation.Instance.Tx("Ohne", 900, 620));
            Assert.Equal("Standard (en)", GlobalTranslation.Instance.Tx("Standard", 900, 650));
        }
        finally
        {
            GlobalTranslation.ChangedTranslation -= handler;
            // Runs in finally, so the handler is removed and this call is made even when an
            // assertion fails.
            GlobalTranslation.GetDefaultInstance();
        }
    }

    [Theory]
    [InlineData("fr-CA", "fr")]
    [InlineData("de-AT", "de")]
    [InlineData("uk", "uk")]
    [InlineData("ja-JP", "de")]
    public void LanguageSetterAppliesTheNearestSupportedLanguage(string requested, string applied)
    {
        int events = 0;
        ChangedTranslationEventHandler handler = _ => events++;
        GlobalTranslation.ChangedTranslation += handler;
        try
        {
            // Regional names reduce to their language, a language without a region stays as it is,
            // and an unsupported one gets the default; each call raises exactly one change event.
            CultureInfo culture = LanguageSetter.ApplyLanguage(requested);

            Assert.Equal(applied, culture.Name);
            Assert.Equal(1, events);
        }
        finally
        {
            GlobalTranslation.ChangedTranslation -= handler;
        }
    }

    [Fact]
    public void LanguageSetterFallsBackToTheDefaultLanguageUnderTheInvariantCulture()
    {
        // No language given and the invariant UI culture, as under Mono with LANG=C.
        CultureInfo previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("de", LanguageSetter.ApplyLanguage(null).Name);
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }
}
