/*
 * Resolves ISO codes to the registered ILanguage instances of SupportedLanguages and builds
 * language lists whose display names are translated. GetByIsoCode decides, depending on the throw
 * flag, whether a code without translation data is rejected, passed through or replaced by the
 * source code language. GetTranslatedLanguages validates the target and fallback codes, collects
 * the languages that have data plus the source code language, and hands both lists to
 * TranslateLanguages. TranslateLanguages looks up the names through a TranslationAccessor whose
 * source language is always DE, trying the target codes in the order given.
 */
using Telmelia.Framework.Translation.Core.Interfaces;
using Telmelia.Framework.Translation.Core.Interfaces.Exceptions;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Implements the <see cref="ILanguageProvider" />
    /// </summary>
    /// <seealso cref="ILanguageProvider" />
    internal class LanguageProvider : ILanguageProvider
    {
        /// <summary>
        /// Defines the _internalSourceCodeLanguage
        /// </summary>
        private readonly ILanguage _internalSourceCodeLanguage;
        /// <summary>
        /// Defines the _sourceCodeLanguage
        /// </summary>
        private readonly ILanguage _sourceCodeLanguage;
        /// <summary>
        /// Defines the _translationData
        /// </summary>
        private readonly TranslationData _translationData;
        /// <summary>
        /// Defines the _throwIfLanguageFileNotFound
        /// </summary>
        private readonly bool _throwIfLanguageFileNotFound;

        /// <summary>
        /// Initializes a new instance of the LanguageProvider class
        /// </summary>
        /// <param name="sourceCodeLanguage">The sourceCodeLanguage</param>
        /// <param name="translationData">The translationData</param>
        /// <param name="throwIfLanguageFileNotFound">The throwIfLanguageFileNotFound</param>
        internal LanguageProvider(ILanguage sourceCodeLanguage, TranslationData translationData, bool throwIfLanguageFileNotFound)
        {
            _sourceCodeLanguage = sourceCodeLanguage;
            _translationData = translationData;
            // Fixed to DE whatever sourceCodeLanguage is; it is used only as the source language
            // of the accessor in TranslateLanguages.
            _internalSourceCodeLanguage = SupportedLanguages.DE;
            _throwIfLanguageFileNotFound = throwIfLanguageFileNotFound;
        }

        /// <summary>
        /// Gets the available languages with names translated into the given languages
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ILanguage> GetTranslatedLanguages(string isoCode, params string[] fallbackIsoCodes)
        {
            // Checked first because a null key would make the dictionary lookup below throw
            // ArgumentNullException instead of this message.
            if (String.IsNullOrWhiteSpace(isoCode))
                throw new ArgumentException("String '" + isoCode + "' is not a valid supported isoCode.");

            List<ILanguage> isoCodes = new List<ILanguage>(1 + fallbackIsoCodes.Length);
            // The lookup ignores case, so "EN-us" finds en-US; the target goes first and the
            // fallbacks follow in call order, which is the order handed to the accessor.
            if (!SupportedLanguages.TryGetLanguageByIsoCode(isoCode, out var language))
            {
                throw new ArgumentException("String '" + isoCode + "' is not a supported isoCode.");
            }
            isoCodes.Add(language);

            foreach (var fallbackIsoCode in fallbackIsoCodes)
            {
                if (!SupportedLanguages.TryGetLanguageByIsoCode(fallbackIsoCode, out var fallbackLanguage))
                {
                    throw new ArgumentException("String '" + fallbackIsoCode + "' is not a supported isoCode.");
                }
                isoCodes.Add(fallbackLanguage);
            }

            List<ILanguage> availableLanguages = _translationData.GetAvailableLanguages();
            // The source code language is listed even when no translation files exist for it.
            if (!availableLanguages.Contains(_sourceCodeLanguage))
                availableLanguages.Add(_sourceCodeLanguage);
            return TranslateLanguages(availableLanguages, isoCodes);
        }

        /// <summary>
        /// Gets the available languages with names translated into the given language
        /// </summary>
        public IReadOnlyList<ILanguage> GetLanguages(string isoCode)
        {
            // Same as GetTranslatedLanguages with an empty fallback array.
            return GetTranslatedLanguages(isoCode);
        }

        /// <summary>
        /// The GetByIsoCode
        /// </summary>
        /// <param name="isoCode">The isoCode</param>
        /// <returns>The <see cref="ILanguage"/></returns>
        public ILanguage GetByIsoCode(string isoCode)
        {
            if (isoCode == null)
                throw new ArgumentNullException(nameof(isoCode));

            // An empty code returns the source code language at once and skips the availability
            // check, even when throwing is enabled.
            if (isoCode == "")
                return _sourceCodeLanguage;

            if (!SupportedLanguages.TryGetLanguageByIsoCode(isoCode, out var language))
            {
                language = null;
            }

            if (_throwIfLanguageFileNotFound)
            {
                // With throwing enabled, an unknown code throws, and so does a known code other
                // than the source code language that has no data; for example "fr" with no French
                // files throws, while the source code language never needs files.
                if (language == null || (language != _sourceCodeLanguage && !_translationData.IsLanguageAvailable(language)))
                    throw new LanguageNotFoundException("There are no languages files present for language with iso code '" + isoCode + "'.");
            }
            else if (language == null)
            {
                // Without throwing, only unknown codes fall back to the source code language; a
                // known code without files is returned as it is.
                language = _sourceCodeLanguage;
            }

            return language;
        }

        /// <summary>
        /// The TranslateLanguages
        /// </summary>
        /// <param name="availableLanguages">The availableLanguages</param>
        /// <param name="targetLanguages">The targetLanguages</param>
        /// <returns>The <see cref="IReadOnlyList{ILanguage}"/></returns>
        private List<ILanguage> TranslateLanguages(List<ILanguage> availableLanguages, List<ILanguage> targetLanguages)
        {
            TranslationAccessor accessor = new TranslationAccessor(_internalSourceCodeLanguage, _translationData, null, targetLanguages.ToArray());
            List<ILanguage> translatedLanguages = new List<ILanguage>(availableLanguages.Count);
            // Each entry is cast to Language, so a list holding another ILanguage implementation
            // throws InvalidCastException.
            foreach (Language language in availableLanguages)
            {
                string translation = LanguageTranslations.GetTranslatedLanguageNameByIsoCode(language.IsoCode, accessor);
                // A code with no case in LanguageTranslations gets an empty name; the new object
                // still equals the registered one, because Language equality compares only
                // IsoCode.
                ILanguage translatedLanguage = new Language(language.IsoCode, translation);
                translatedLanguages.Add(translatedLanguage);
            }

            return translatedLanguages;
        }
    }
}
