using System;
using System.IO;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Globaltranslation
    /// </summary>
    public static class GlobalTranslation
    {
        /// <summary>
        /// Gets or sets the value of the _defaultisocode
        /// </summary>
        private static string _defaultIsoCode;

        /// <summary>
        /// Gets or sets the value of the _translationfactory
        /// </summary>
        private static ITranslationFactory _translationFactory;

        /// <summary>
        /// Gets or sets the value of the _instance
        /// </summary>
        private static ITranslationAccessor _instance;
        /// <summary>
        /// Inits
        /// </summary>
        /// <param name="languagedir">The languagedir</param>
        /// <param name="throwIfLanguageFileNotFound">The throwIfLanguageFileNotFound</param>
        /// <param name="defaultIsoCode">The defaultIsoCode</param>
        public static void Init(
            string languagedir,
            bool throwIfLanguageFileNotFound,
            string defaultIsoCode = "de")
        {
            // The directory is checked here so that a bad path fails at startup, not on the first
            // lookup.
            if (String.IsNullOrWhiteSpace(languagedir))
                throw new ArgumentException("LanguageDir cannot be empty.", nameof(languagedir));

            if (!Directory.Exists(languagedir))
                throw new DirectoryNotFoundException("LanguageDir '" + languagedir + "' wasnt found.");

            // Init neither creates nor resets Instance, so listeners are notified only once
            // GetInstance runs.
            _defaultIsoCode = defaultIsoCode ?? throw new ArgumentNullException(nameof(defaultIsoCode));
            _translationFactory = new TranslationFactory(new TranslationFactoryOptions
            {
                TranslationDirectoryPath = languagedir,
                ThrowIfLanguageNotFound = throwIfLanguageFileNotFound
            });
        }

        /// <summary>
        /// Gets the value of the Instance
        /// </summary>
        public static ITranslationAccessor Instance
        {
            get { return _instance; }
            // Every assignment raises ChangedTranslation, even when the same accessor is set
            // again.
            private set
            {
                _instance = value;
                // Handlers run synchronously on the caller's thread, inside GetInstance.
                ChangedTranslation?.Invoke(new ChangedTranslationEventArgs(_instance));
            }
        }

        /// <summary>
        /// Gets the value of the DefaultInstance
        /// </summary>
        /// <returns>The <see cref="ITranslationAccessor"/></returns>
        public static ITranslationAccessor GetDefaultInstance()
        {
            // GetDefaultInstance neither changes Instance nor raises ChangedTranslation.
            if (_translationFactory == null)
            {
                throw new ArgumentException("GlobalInsertion.Init must be called first.");
            }
            else
            {
                return _translationFactory.CreateTranslationsAccessor(_defaultIsoCode);
            }
        }

        /// <summary>
        /// Gets the value of the Instance
        /// </summary>
        /// <param name="isoCode">The isoCode</param>
        /// <param name="fallbackisoCodes">The fallbackisoCodes</param>
        /// <returns>The <see cref="ITranslationAccessor"/></returns>
        public static ITranslationAccessor GetInstance(string isoCode, params string[] fallbackisoCodes)
        {
            if (isoCode == null)
            {
                throw new ArgumentNullException(nameof(isoCode));
            }

            if (_translationFactory == null)
            {
                throw new ArgumentException("GlobalInsertion.Init must be called first.");
            }
            else
            {
                // Factory exceptions, for example when a language file is missing, propagate
                // before Instance changes, so listeners see no event.
                var accessor = _translationFactory.CreateTranslationsAccessor(isoCode, fallbackisoCodes);
                Instance = accessor;
                return accessor;
            }
        }
        /// <summary>
        /// Gets the value of the ChangedTranslation
        /// </summary>
        public static ChangedTranslationEventHandler ChangedTranslation;
    }
}
