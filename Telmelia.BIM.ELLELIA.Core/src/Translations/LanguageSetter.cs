/*
 * Picks the UI language and activates its translations. The requested culture is either the named
 * one or, for null or empty input, the current UI culture; an unrecognised name makes the
 * CultureInfo constructor throw. TryApplyCultureInfo walks up the parent chain until it finds a
 * supported culture. The result then selects one of three paths: the translator's default
 * language, English alone, or the found culture with English behind it as a fallback. If no
 * culture in the chain is supported, the default language is applied and returned.
 */
using Telmelia.BIM.Shared.Translations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.Core.Translations
{
    public static class LanguageSetter
    {
        public static CultureInfo ApplyLanguage(string language)
        {
            var requestedCulture = string.IsNullOrEmpty(language) ? CultureInfo.CurrentUICulture : new CultureInfo(language);

            var translator = new Translator();
            var translationHelper = new TranslationHelper(translator);
            var appliedCultureInfo = CultureInfo.GetCultureInfo("en");

            var isSupported = TryApplyCultureInfo(new LanguageFileMap().GetSupportedLanguages().ToList(), requestedCulture, out var foundCultureInfo);
            if (isSupported)
            {
                // Cultures are matched by LCID. A found "de" therefore takes the default path
                // without loading extra streams.
                if (foundCultureInfo.LCID == translator.DefaultLanguage.LCID)
                {
                    translationHelper.ApplyDefaultLanguage();
                }
                else if (foundCultureInfo.LCID == appliedCultureInfo.LCID)
                {
                    translationHelper.ApplyLanguage(new[] { appliedCultureInfo });
                }
                else
                {
                    // The found culture comes first and English second, so English covers any text
                    // the found language lacks.
                    translationHelper.ApplyLanguage(new[] { foundCultureInfo, appliedCultureInfo });
                }

                return foundCultureInfo;
            }

            // fallback
            translationHelper.ApplyDefaultLanguage();
            return translator.DefaultLanguage;
        }

        private static bool TryApplyCultureInfo(IReadOnlyList<CultureInfo> supportedLanguages, CultureInfo cultureInfo, out CultureInfo appliedCultureInfo)
        {
            appliedCultureInfo = null;

            // A neutral culture, or the invariant culture (which is its own parent), ends the
            // search. For example, if "fr-CA" is unsupported, the search moves to "fr", and if
            // that is also unsupported the method returns false.
            if ((cultureInfo.IsNeutralCulture || cultureInfo.Equals(cultureInfo.Parent)) && !supportedLanguages.Contains(cultureInfo))
            {
                return false;
            }

            if (!supportedLanguages.Contains(cultureInfo))
            {
                // Recurses on the parent, so a specific culture such as "de-AT" can resolve to a
                // supported "de".
                return TryApplyCultureInfo(supportedLanguages, cultureInfo.Parent, out appliedCultureInfo);
            }

            appliedCultureInfo = cultureInfo;
            return true;
        }
    }
}
