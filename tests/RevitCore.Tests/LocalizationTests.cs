using System.Globalization;
using System.IO;
using Telmelia.BIM.Revit.Core.Localization;
using Xunit;

namespace Telmelia.BIM.Revit.Core.Tests
{
    /// <summary>
    /// The plug-in's translation as its start-up applies Revit's language.
    /// </summary>
    public sealed class LocalizationTests
    {
        [Fact]
        public void UnknownHostLanguage_FallsBackToTheDefaultLanguage()
        {
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(typeof(TranslationSingleton).Assembly.Location)!, ".translations"));
            TranslationSingleton.Setup();

            // Revit's LanguageType.Unknown comes to the plug-in as the invariant culture.
            TranslationSingleton.ApplyLanguage(CultureInfo.InvariantCulture);

            Assert.Equal("de", TranslationSingleton.Instance.LanguageInformation.IsoCode);
        }
    }
}
