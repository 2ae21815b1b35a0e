/*
 * Finds the translation languages in a data directory and loads each one only when it is needed.
 * The directory is scanned the first time any public method reads TranslationCache. The scan maps
 * each '.lproj' subdirectory and each 'lang<number>.dat' file to a language from
 * SupportedLanguages and stores a lazy loader for it. A language's Translation is built from its
 * LanguageSource only when GetTranslation first asks for it, and it is then kept for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telmelia.Framework.Translation.Core.Interfaces;

namespace Telmelia.Framework.Translation.Core.Impl
{
    internal class TranslationData
    {
        private readonly string _dataDirectory;

        /// <summary>
        /// Both levels are Lazy with the default thread-safe mode, so concurrent first calls scan
        /// or load only once. A failure, such as a missing directory, is cached and thrown again on
        /// every later access.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<ILanguage, Lazy<Translation>>> _lazyTranslationCache;

        private IReadOnlyDictionary<ILanguage, Lazy<Translation>> TranslationCache => _lazyTranslationCache.Value;

        public TranslationData(string dataDirectory)
        {
            _dataDirectory = dataDirectory;
            _lazyTranslationCache = new Lazy<IReadOnlyDictionary<ILanguage, Lazy<Translation>>>(CreateLanguageSourceCache);
        }

        /// <summary>
        /// Returns null for a language that was not found in the directory; the match uses the
        /// key's Equals and GetHashCode.
        /// </summary>
        public Translation GetTranslation(ILanguage language)
        {
            if (TranslationCache.TryGetValue(language, out var languageSource))
            {
                return languageSource.Value;
            }

            return null;
        }

        public List<ILanguage> GetAvailableLanguages()
        {
            return TranslationCache.Keys.ToList();
        }

        public bool IsLanguageAvailable(ILanguage language)
        {
            return TranslationCache.ContainsKey(language);
        }

        private Dictionary<ILanguage, Lazy<Translation>> CreateLanguageSourceCache()
        {
            var directoryInSearch = new DirectoryInfo(_dataDirectory);
            if (!directoryInSearch.Exists)
            {
                throw new InvalidOperationException("Data directory with path " + _dataDirectory + " does not exist.");
            }

            var allFiles = directoryInSearch.GetFiles();
            var allDirectories = directoryInSearch.GetDirectories();

            // The capacity is only a starting size; entries are added only for names that match.
            var result = new Dictionary<ILanguage, Lazy<Translation>>(Math.Max(allFiles.Length, allDirectories.Length));

            // Directories are handled before files, and both use indexer assignment, so when a
            // language has both a '.lproj' directory and a '.dat' file, the '.dat' file wins.
            foreach (var directory in allDirectories)
            {
                AddIfLProjDirectory(result, directory);
            }

            foreach (var file in allFiles)
            {
                AddIfDatFile(result, file);
            }

            return result;
        }

        private void AddIfLProjDirectory(Dictionary<ILanguage, Lazy<Translation>> availableLanguages, DirectoryInfo directory)
        {
            if (IsLProjDirectoryName(directory.Name))
            {
                var isoCode = ParseIsoCode(directory.Name);
                // An unsupported ISO code stops the whole scan, not just this entry.
                if (!SupportedLanguages.TryGetLanguageByIsoCode(isoCode, out var language))
                {
                    throw new InvalidOperationException(
                        $"Language with iso code '{isoCode}' was found in translation directory but is not supported (file '{directory.FullName}').");
                }

                // The closure captures the directory, so its contents are read only when this
                // language is first requested.
                var lazyLanguageSource = new Lazy<Translation>(() =>  new Translation( LanguageSource.CreateFromLProjFile(directory.FullName)));
                availableLanguages[language] = lazyLanguageSource;
            }
        }

        private void AddIfDatFile(Dictionary<ILanguage, Lazy<Translation>> availableLanguages, FileInfo file)
        {
            if (IsDatFileName(file.Name))
            {
                // Example: 'lang2.dat' parses to 2, which GetIsoCodeByLanguageId maps to "en"; an
                // id with no case, such as 44, throws there before the supported-language check.
                var languageId = ParseLanguageId(file.Name);

                if (!SupportedLanguages.TryGetLanguageByIsoCode(GetIsoCodeByLanguageId(languageId), out var language))
                {
                    throw new InvalidOperationException(
                        $"Language with language id '{languageId}' was found in translation directory but is not supported (file '{file.FullName}').");
                }

                var lazyLanguageSource = new Lazy<Translation>(() => new Translation(LanguageSource.CreateFromDatFile(file.FullName)));
                availableLanguages[language] = lazyLanguageSource;
            }
        }

        private static bool IsDatFileName(string fileName)
        {
            // Both checks are case-sensitive, so 'Lang2.DAT' is ignored.
            return fileName.StartsWith("lang") && fileName.EndsWith(".dat");
        }

        private static bool IsLProjDirectoryName(string directoryName)
        {
            return directoryName.EndsWith(".lproj");
        }

        private static int ParseLanguageId(string fileName)
        {
            // Removes every 'lang' and '.dat' and parses the rest as an invariant-culture integer.
            // A name like 'langX.dat' passes IsDatFileName but throws here, which stops the scan.
            if (!int.TryParse(
               fileName.Replace("lang", "")
                       .Replace(".dat", ""),
               System.Globalization.NumberStyles.Integer,
               System.Globalization.CultureInfo.InvariantCulture,
               out var result))
            {
                throw new InvalidOperationException("Unexpected '*.dat' filename.");
            }
            return result;
        }

        private static string ParseIsoCode(string directoryName)
        {
            // Removes every '.lproj', so 'pt-br.lproj' gives "pt-br"; the result is checked by
            // SupportedLanguages, not here.
            return directoryName.Replace(".lproj", "");
        }

        /// <summary>
        /// Maps the number in a '.dat' file name to the ISO code looked up in SupportedLanguages.
        /// Any id not listed, including 44 and values below 1 or above 45, throws.
        /// </summary>
        internal static string GetIsoCodeByLanguageId(int languageId)
        {
            switch (languageId)
            {
                case 1:
                    return "de";
                case 2:
                    return "en";
                case 3:
                    return "fr";
                case 4:
                    return "pl";
                case 5:
                    return "da";
                case 6:
                    return "cs";
                case 7:
                    return "sv";
                case 8:
                    return "el";
                case 9:
                    return "it";
                case 10:
                    return "hr";
                case 11:
                    return "ru";
                case 12:
                    return "nl";
                case 13:
                    return "tr";
                case 14:
                    return "es";
                case 15:
                    return "fi";
                case 16:
                    return "en-us";
                case 17:
                    return "is";
                case 18:
                    return "no";
                case 19:
                    return "sk";
                case 20:
                    return "zh";
                case 21:
                    return "hu";
                case 22:
                    return "fa";
                case 23:
                    return "sl";
                case 24:
                    return "bg";
                case 25:
                    return "nl-fl";
                case 26:
                    return "et";
                case 27:
                    return "uk";
                case 28:
                    return "lt";
                case 29:
                    return "ro";
                case 30:
                    return "he";
                case 31:
                    return "pt";
                case 32:
                    return "sr";
                case 33:
                    return "pt-br";
                case 34:
                    return "en-au";
                case 35:
                    return "lv";
                case 36:
                    return "ar";
                case 37:
                    return "be";
                case 38:
                    return "kr";
                case 39:
                    return "ba";
                case 40:
                    return "me";
                case 41:
                    return "mk";
                case 42:
                    return "vi";
                case 43:
                    return "th";
                case 45:
                    return "zh-tw";
                default:
                    throw new InvalidOperationException($"Unknown language id '{languageId}'.");
            }
        }
    }
}
