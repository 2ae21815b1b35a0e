using System;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Defines the <see cref="Translation" />
    /// </summary>
    internal class Translation
    {
        /// <summary>
        /// Gets the value of the LanguageSource
        /// </summary>
        public ILanguageSource LanguageSource { get; }

        /// <summary>
        /// Initializes a new instance of the Translation class
        /// </summary>
        public Translation()
        {
            // With no source, every lookup returns null, so the caller uses its default text.
            LanguageSource = null;
        }

        /// <summary>
        /// Initializes a new instance of the Translation class
        /// </summary>
        /// <param name="languageSource">The languageSource <see cref="ILanguageSource"/></param>
        public Translation(ILanguageSource languageSource)
        {
            if (languageSource == null)
            {
                throw new ArgumentNullException(nameof(languageSource), "Cannot initialize Transalation without languagesource");
            }

            LanguageSource = languageSource;
        }

        /// <summary>
        /// Gets the TranslationByIdentifiers
        /// </summary>
        /// <param name="firstId">The firstId</param>
        /// <param name="secondId">The secondId</param>
        /// <returns>The <see cref="string"/></returns>
        public string GetTranslationByIdentifiers(int firstId, int secondId)
        {
            if (LanguageSource != null)
            {
                string key = GetKeyFromIdentifiers(firstId, secondId);
                var translation = LanguageSource.GetTranslationByKey(key);
                // An empty string counts as missing, so lookup falls through to the fallbacks.
                if (!String.IsNullOrEmpty(translation))
                {
                    return translation;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the KeyFromIdentifiers
        /// </summary>
        /// <param name="firstId">The firstId</param>
        /// <param name="secondId">The secondId</param>
        /// <returns>The <see cref="string"/></returns>
        private string GetKeyFromIdentifiers(int firstId, int secondId)
        {
            // Must produce the same "first.second" format that the DAT and strings readers build.
            return $"{firstId}.{secondId}";
        }
    }
}
