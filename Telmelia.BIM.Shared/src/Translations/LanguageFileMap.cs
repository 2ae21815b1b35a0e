/*
 * Maps a culture to the name of its embedded translation resource, formed as a project folder name
 * plus a fixed strings-file suffix, and lists the cultures that have a mapping. Lookups try the
 * country-specific table first, then the neutral table, then the table of languages that have no
 * file. When a specific culture has no entry of its own, the caller may let it fall back to its
 * parent culture's entry. GetLanguageFileName builds on GetRelativeLanguageFileName by adding a
 * namespace prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telmelia.BIM.Shared.Translations
{
    /// <summary>
    /// This class is a helper class that defines the mapping between the file and the culture
    /// </summary>
    public sealed class LanguageFileMap
    {
        /// <summary>
        /// Appended to every folder name, so the "fr" mapping produces
        /// "fr.lproj.Localizable.strings".
        /// </summary>
        private readonly string _languageFileExtension = ".Localizable.strings";

        /// <summary>
        /// A key mapped to null still makes TryGetValue succeed, so callers must also test the
        /// value. "de" is therefore known, produces no file name, and still appears in
        /// GetSupportedLanguages.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _defaultProjectNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // German has no language file.
            { "de", null }
        };

        /// <summary>
        /// Contains mappings for country specific languages
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _specifiedProjectNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "en-au", "en-au.lproj"},
            { "en-us", "en-us.lproj"},
            { "nl-be", "nl-fl.lproj"},
            { "pt-br", "pt-br.lproj"},
            { "pt-pt", "pt-pt.lproj"},
            { "zh-TW", "zh-tw.lproj"}
        };

        /// <summary>
        /// This are simple languages, which mostly match the xx.lproj rule
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _neutralProjectNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ar", "ar.lproj"},
            { "be", "be.lproj"},
            { "bg", "bg.lproj"},
            { "cs", "cs.lproj"},
            { "da", "da.lproj"},
            { "el", "el.lproj"},
            { "en", "en.lproj"},
            { "es", "es.lproj"},
            { "et", "et.lproj"},
            { "fa", "fa.lproj"},
            { "fi", "fi.lproj"},
            { "fr", "fr.lproj"},
            { "he", "he.lproj"},
            { "hr", "hr.lproj"},
            { "hu", "hu.lproj"},
            { "is", "is.lproj"},
            { "it", "it.lproj"},
            { "lt", "lt.lproj"},
            { "lv", "lv.lproj"},
            { "nl", "nl.lproj"},
            { "no", "no.lproj"},
            { "pl", "pl.lproj"},
            { "pt", "pt-pt.lproj"},
            { "ro", "ro.lproj"},
            { "ru", "ru.lproj"},
            { "sk", "sk.lproj"},
            { "sl", "sl.lproj"},
            { "sr", "sr.lproj"},
            { "sv", "sv.lproj"},
            { "th", "th.lproj"},
            { "tr", "tr.lproj"},
            { "uk", "ua.lproj"}, // that is correct, the language translates to ua.lproj
            { "vi", "vi.lproj"},
            { "zh", "zh.lproj"},
        };

        /// <summary>
        /// Matches on cultureInfo.Name, ignoring case, so "nl-BE" finds "nl-be". The first table
        /// that contains the key decides the result, and the value can be null when the hit is in
        /// the default table.
        /// </summary>
        private bool TryGetProjectFolderName(CultureInfo cultureInfo, out string translationProjectName)
        {
            return _specifiedProjectNames.TryGetValue(cultureInfo.Name, out translationProjectName) ||
               _neutralProjectNames.TryGetValue(cultureInfo.Name, out translationProjectName) ||
               _defaultProjectNames.TryGetValue(cultureInfo.Name, out translationProjectName);
        }

        /// <summary>
        /// Examples: "nl-BE" gives "nl-fl.lproj.Localizable.strings". "fr-CA" has no entry of its
        /// own and, with neutralCultureInvariant true, falls back to
        /// "fr.lproj.Localizable.strings". "de-DE" finds nothing and falls back to "de", whose
        /// value is null, so it returns null.
        /// </summary>
        public string GetRelativeLanguageFileName(CultureInfo cultureInfo, bool neutralCultureInvariant)
        {
            if (cultureInfo == null) throw new ArgumentNullException(nameof(cultureInfo));

            if (TryGetProjectFolderName(cultureInfo, out var fileName) && fileName != null)
            {
                return fileName + _languageFileExtension;
            }

            // A neutral culture has no parent to fall back to, and when fallback is not allowed an
            // unmapped specific culture simply has no file.
            if (cultureInfo.IsNeutralCulture || !neutralCultureInvariant)
            {
                return null;
            }

            // The second attempt uses the parent culture, such as "fr" for "fr-CA". Only one level
            // up is tried.
            if (TryGetProjectFolderName(cultureInfo.Parent, out fileName) && fileName != null)
            {
                return fileName + _languageFileExtension;
            }

            return null;
        }

        /// <summary>
        /// With "My.Resources" and "fr" this returns "My.Resources.fr.lproj.Localizable.strings".
        /// It returns null exactly when the relative name is null.
        /// </summary>
        public string GetLanguageFileName(string namespaceName, CultureInfo cultureInfo, bool neutralCultureInvariant)
        {
            if (namespaceName == null) throw new ArgumentNullException(nameof(namespaceName));
            if (cultureInfo == null) throw new ArgumentNullException(nameof(cultureInfo));

            var relativeFileName = GetRelativeLanguageFileName(cultureInfo, neutralCultureInvariant);
            if (relativeFileName != null)
            {
                return namespaceName + "." + relativeFileName;
            }

            return null;
        }

        /// <summary>
        /// Gets a list of culture infos, that list what cultures are supported by these language files
        /// The list contains all cultures exact as specified in the country mappings + fallback mappings. 
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CultureInfo> GetSupportedLanguages()
        {
            // Yields country-specific cultures first, then neutral ones, then default ones.
            // Because this is an iterator, new CultureInfo objects are created on each
            // enumeration.
            foreach (var countryMapping in _specifiedProjectNames)
            {
                yield return new CultureInfo(countryMapping.Key);
            }

            foreach (var mapping in _neutralProjectNames)
            {
                yield return new CultureInfo(mapping.Key);
            }

            foreach (var defaultProjects in _defaultProjectNames)
            {
                yield return new CultureInfo(defaultProjects.Key);
            }
        }
    }
}
