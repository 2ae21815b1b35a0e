using Telmelia.Framework.Translation.Core.Impl;

using System;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Implements the <see cref="ITranslationFactory" />
    /// </summary>
    /// <seealso cref="ITranslationFactory" />
    public class TranslationFactory : ITranslationFactory
    {
        /// <summary>
        /// Defines the _options
        /// </summary>
        private readonly TranslationFactoryOptions _options;
        /// <summary>
        /// Defines the _translationData
        /// </summary>
        private readonly TranslationData _translationData;
        /// <summary>
        /// Defines the _sourceCodeLanguage
        /// </summary>
        private readonly ILanguage _sourceCodeLanguage;

        /// <summary>
        /// Initializes a new instance of the TranslationFactory class
        /// </summary>
        /// <param name="options">The options</param>
        public TranslationFactory(TranslationFactoryOptions options)
        {
            _options = options;
            // The directory must be valid before TranslationData is built from it.
            if (String.IsNullOrWhiteSpace(options.TranslationDirectoryPath))
                throw new ArgumentException("TranslationDirectoryPath cannot be empty.", nameof(options.TranslationDirectoryPath));
            // SourceCodeCulture must map to a registered language. A culture such as "de-DE" fails
            // unless it is registered under that exact name.
            if (!SupportedLanguages.TryGetLanguageByIsoCode(options.SourceCodeCulture.Name, out var sourceCodeLanguage))
                throw new InvalidOperationException("Source code language '" + options.SourceCodeCulture.Name + "' is not supported.");
            _sourceCodeLanguage = sourceCodeLanguage;
            // One TranslationData is shared by every provider and accessor this factory creates.
            _translationData = new TranslationData(options.TranslationDirectoryPath);
        }

        /// <summary>
        /// Initializes a new instance of the TranslationFactory class with the default options
        /// </summary>
        /// <param name="translationDirectoryPath">The translationDirectoryPath</param>
        public TranslationFactory(string translationDirectoryPath)
            : this(new TranslationFactoryOptions { TranslationDirectoryPath = translationDirectoryPath })
        {
        }

        /// <summary>
        /// Creates the LanguageProvider
        /// </summary>
        /// <returns>The <see cref="ILanguageProvider"/></returns>
        public ILanguageProvider CreateLanguageProvider()
        {
            return new LanguageProvider(_sourceCodeLanguage, _translationData, _options.ThrowIfLanguageNotFound);
        }

        /// <summary>
        /// Creates the TranslationsProvider
        /// </summary>
        /// <returns>The <see cref="ITranslationsProvider"/></returns>
        public ITranslationsProvider CreateTranslationsProvider()
        {
            return new TranslationsProvider(_sourceCodeLanguage, _translationData, _options.TranslationDirectoryPath);
        }

        /// <summary>
        /// Creates the TranslationsAccessor
        /// </summary>
        /// <param name="isoCode">The isoCode</param>
        /// <param name="fallbackIsoCodes">The fallbackIsoCodes</param>
        /// <returns>The <see cref="ITranslationAccessor"/></returns>
        public ITranslationAccessor CreateTranslationsAccessor(string isoCode, params string[] fallbackIsoCodes)
        {
            if (isoCode == null) throw new ArgumentNullException(nameof(isoCode));
            // A null fallback array throws a NullReferenceException here, because Length is read
            // before any check.
            var fallbacks = new ILanguage[fallbackIsoCodes.Length];
            // A new provider pair is built per call, so changes to the options are not cached.
            ILanguageProvider languageProvider = CreateLanguageProvider();
            ITranslationsProvider translationProvider = CreateTranslationsProvider();
            int i = 0;
            // Fallbacks are resolved before the target language, so a missing fallback throws
            // first when ThrowIfLanguageNotFound is set.
            foreach (var fallbackIsoCode in fallbackIsoCodes)
            {
                fallbacks[i++] = languageProvider.GetByIsoCode(fallbackIsoCode);
            }
            var targetLanguage = languageProvider.GetByIsoCode(isoCode);
            return translationProvider.GetTranslationAccessor(targetLanguage, fallbacks);
        }
    }
}
