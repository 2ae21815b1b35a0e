using System;
using System.Collections.Generic;
using System.IO;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Lädt ein "ILanguageSource"-Object entweder als DAT oder LProj
    /// </summary>
    internal class LanguageSource : ILanguageSource
    {
        /// <summary>
        /// Gets the value of the Translations
        /// </summary>
        public IReadOnlyDictionary<string, string> Translations { get; }

        /// <summary>
        /// Initializes a new instance of the LanguageSource class
        /// </summary>
        /// <param name="translations">The translations</param>
        public LanguageSource(IReadOnlyDictionary<string, string> translations)
        {
            Translations = translations ?? throw new ArgumentNullException(nameof(translations));
        }

        /// <summary>
        /// Gets the TranslationByKey
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The string</returns>
        public virtual string GetTranslationByKey(string key)
        {
            // Returns null rather than throwing for a missing key, so callers can try the next
            // language.
            if (!Translations.TryGetValue(key, out var result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Creates the FromDatFile
        /// </summary>
        /// <param name="filePath">The filePath</param>
        /// <returns>The <see cref="LanguageSource"/></returns>
        public static LanguageSource CreateFromDatFile(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }
            if (!File.Exists(filePath))
            {
                // The arguments are swapped, so the message is "filePath" and FileName is the
                // path.
                throw new FileNotFoundException(nameof(filePath), filePath);
            }
            // FileShare.ReadWrite lets the file be read while another process writes it.
            using var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var reader = new DatSourceReader();
            var result = reader.LoadFromStream(fs);
            return new LanguageSource(result);
        }

        /// <summary>
        /// Creates the FromLProjFile
        /// </summary>
        /// <param name="filePath">The filePath</param>
        /// <returns>The <see cref="LanguageSource"/></returns>
        public static LanguageSource CreateFromLProjFile(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }
            // An LProj source is a directory that must contain Localizable.strings.
            if (!Directory.Exists(filePath))
            {
                throw new FileNotFoundException(nameof(filePath), filePath);
            }
            string pathToStringsFile = Path.Combine(filePath, "Localizable.strings");
            if (!File.Exists(pathToStringsFile))
            {
                throw new FileNotFoundException(nameof(filePath), filePath);
            }
            using var fs = new FileStream(pathToStringsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var reader = new StreamSourceReader();
            var result = reader.LoadFromStream(fs);
            return new LanguageSource(result);
        }
    }
}
