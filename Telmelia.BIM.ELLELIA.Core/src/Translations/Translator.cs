/*
 * Connects translation requests to the global translation instance. ApplyDefaultLanguage requests
 * the default instance, and ApplyLanguages wraps each stream as a language source and passes them
 * in order to GlobalTranslation.GetInstance. The default language is German ("de"), and the
 * translation assembly is the one containing this class.
 */
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Telmelia.BIM.ELLELIA.Core.Translations
{
    public sealed class Translator : ITranslator
    {
        public void ApplyDefaultLanguage()
        {
            GlobalTranslation.GetDefaultInstance();
        }

        public void ApplyLanguages(Stream[] streams)
        {
            _ = streams ?? throw new ArgumentNullException(nameof(streams));

            var languageSources = streams.Select(stream => new StreamLanguageSource(stream)).OfType<ILanguageSource>();
            // The returned instance is discarded; only the call's effect on GlobalTranslation is
            // used here.
            _ = GlobalTranslation.GetInstance(languageSources.ToArray());
        }

        public Assembly TranslationAssembly { get; } = typeof(Translator).GetTypeInfo().Assembly;

        public CultureInfo DefaultLanguage { get; } = new CultureInfo("de");
    }
}
