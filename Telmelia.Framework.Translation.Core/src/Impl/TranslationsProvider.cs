/*
 * Hands out translation accessors that share one TranslationData, source-code language and log
 * directory, so directory scans and loaded translations are reused across accessors.
 */
using System.Linq;
using Telmelia.Framework.Translation.Core.Interfaces;

namespace Telmelia.Framework.Translation.Core.Impl
{
    internal class TranslationsProvider : ITranslationsProvider
    {
        private readonly ILanguage _sourceCodeLanguage;
        private readonly TranslationData _translationData;
        private readonly string _translationLogDirectory;

        public TranslationsProvider(ILanguage sourceCodeLanguage, TranslationData translationData, string translationLogDirectory)
        {
            _sourceCodeLanguage = sourceCodeLanguage;
            _translationData = translationData;
            _translationLogDirectory = translationLogDirectory;
        }

        public ITranslationAccessor GetTranslationAccessor(ILanguage language, params ILanguage[] fallbackLanguages)
        {
            // A new accessor is created on each call, with the requested language first: (fr, en,
            // de) gives targets [fr, en, de].
            return new TranslationAccessor(
                _sourceCodeLanguage,
                _translationData,
                _translationLogDirectory,
                new[] { language }.Concat(fallbackLanguages).ToArray());
        }
    }
}
