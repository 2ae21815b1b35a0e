/*
 * Resolves display text by key across an ordered list of language sources, then fills numbered
 * placeholders. The keyed Tx overloads build or take a key, and GetTranslationByKey asks each
 * source in turn, keeping the first non-empty answer and otherwise falling back to the caller's
 * text. ParseArguments then substitutes #1, #2 and so on.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.Framework.Translation
{
    public class Translation
    {
        public IEnumerable<ILanguageSource> LanguageSources { get; }
        /// <summary>
        /// With no sources, every lookup falls back to the input text.
        /// </summary>
        public Translation()
        {
            LanguageSources = new List<LanguageSource>();
        }

        public Translation(params ILanguageSource[] languageSources)
        {
            if (languageSources == null)
            {
                throw new ArgumentNullException(nameof(languageSources), "Cannot initialize Transalation without languagesources");
            }

            if (languageSources.Length == 0)
            {
                throw new ArgumentException("Cannot initialize with empty languagesources");
            }

            // The array is kept as given, which is what lets GlobalTranslation recognise a
            // repeated call by reference.
            LanguageSources = languageSources;
        }

        /// <summary>
        /// Tx("Hi #1", 12, 5, "Ann") looks up "12.5" and, if no source has that key, returns "Hi
        /// Ann".
        /// </summary>
        public string Tx(string inputText, int firstId, int secondId, params string[] arguments)
        {
            string key = GetKeyFromIdentifiers(firstId, secondId);
            string text = GetTranslationByKey(inputText, key);

            return ParseArguments(text, arguments);
        }

        /// <summary>
        /// A text without identifiers has no key to look up: only #1, #2 ... are filled with
        /// arguments.
        /// </summary>
        public string Tx(string inputText, params string[] arguments)
        {
            return ParseArguments(inputText, arguments);
        }

        /// <summary>
        /// Looks up the named key in the sources, falling back to inputText, then fills #1, #2
        /// ... with arguments.
        /// </summary>
        public string Tx(string inputText, TranslationKey key, params string[] arguments)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            string text = GetTranslationByKey(inputText, key.Key);

            return ParseArguments(text, arguments);
        }

        private string GetKeyFromIdentifiers(int firstId, int secondId)
        {
            return $"{firstId}.{secondId}";
        }

        private string GetTranslationByKey(string inputText, string key)
        {
            string text = inputText;
            foreach (ILanguageSource languageSource in LanguageSources)
            {
                var translatedText = languageSource.GetTranslationByKey(key);
                // Null and empty answers both count as missing, so a source can defer to the next
                // one.
                if (!string.IsNullOrEmpty(translatedText))
                {
                    text = translatedText;
                    break;
                }
            }
            return text;
        }

        private string ParseArguments(string translatedText, params string[] arguments)
        {
            // A null arguments array leaves the text untouched, and a null element removes its
            // placeholder because string.Replace treats null as empty.
            if (arguments == null)
                return translatedText;
            for (int i = 0; i < arguments.Length; i++)
            {
                // Placeholders are one-based: arguments[0] fills every #1.
                string placeholder = $"#{i + 1}";
                translatedText = translatedText.Replace(placeholder, arguments[i]);
            }
            return translatedText;
        }

        /// <summary>
        /// Cuts text to max characters and appends "...", so the result can be max plus three long:
        /// "Hello world" with max 5 gives "Hello...". Text within max is returned unchanged, and
        /// null or empty text or a negative max throws.
        /// </summary>
        public static string ResizeText(string text, int max)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException(nameof(text), "Resizing empty text is invalid.");
            }
            if (max < 0)
            {
                throw new ArgumentException($"Cannot resize text. Given max value {max} is invalid.");
            }
            if (text.Length > max)
            {
                return text.Substring(0, max) + "...";
            }
            return text;
        }
    }
}
