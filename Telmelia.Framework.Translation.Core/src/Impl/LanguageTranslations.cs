/*
 * Maps an ISO code to a display name by calling the given accessor with a German name and two
 * numbers fixed for each language. LanguageProvider calls it once for each available language to
 * build translated language lists. Each code registered in SupportedLanguages has a case here, and
 * the match ignores case.
 */
using System;
using System.Globalization;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Getranslatedlanguagenames
    /// </summary>
    internal class LanguageTranslations { 
    
        /// <summary>
        /// Gets the value of the TranslatedLanguageNameByIsoCode
        /// </summary>
        /// <param name="isoCode">The isoCode</param>
        /// <param name="accessor">The accessor</param>
        /// <returns>The <see cref="String"/></returns>
        public static string GetTranslatedLanguageNameByIsoCode(string isoCode, Interfaces.ITranslationAccessor accessor)
        {
            // Lowered with the invariant culture so the match does not depend on the current
            // culture; under Turkish rules "IS" would lower to a dotless i and miss the "is" case.
            switch (isoCode.ToLower(CultureInfo.InvariantCulture))
            {
                // Each case passes its German text and its two numbers to Tx as they stand and
                // returns the result unchanged, with no null check; the numbers differ from case
                // to case and must stay paired with their text.
                case "de":
                    return accessor.Tx("Deutsch", 99, 200874);
                case "en":
                    return accessor.Tx("Englisch", 99, 200875);
                case "fr":
                    return accessor.Tx("Französisch", 99, 200876);
                case "pl":
                    return accessor.Tx("Polnisch", 99, 200877);
                case "da":
                    return accessor.Tx("Dänisch", 99, 200878);
                case "cs":
                    // The first number is not the same in every case: cs, el, hr and ru pass 4
                    // where the others pass 99.
                    return accessor.Tx("Tschechisch", 4, 624);
                case "sv":
                    return accessor.Tx("Schwedisch", 99, 200879);
                case "el":
                    return accessor.Tx("Griechisch", 4, 1262);
                case "it":
                    return accessor.Tx("Italienisch", 99, 200880);
                case "hr":
                    return accessor.Tx("Kroatisch", 4, 260);
                case "ru":
                    return accessor.Tx("Russisch", 4, 2191);
                case "nl":
                    return accessor.Tx("Niederländisch", 99, 200881);
                case "tr":
                    return accessor.Tx("Türkisch", 99, 200882);
                case "es":
                    return accessor.Tx("Spanisch", 99, 200883);
                case "fi":
                    return accessor.Tx("Finnisch", 99, 200884);
                // Codes with a region part are written here in lower case, so the registered
                // "en-US" reaches this case only through the ToLower call above.
                case "en-us":
                    return accessor.Tx("Amerikanisch", 99, 200885);
                case "is":
                    return accessor.Tx("Isländisch", 99, 200886);
                case "no":
                    return accessor.Tx("Norwegisch", 99, 200887);
                case "sk":
                    return accessor.Tx("Slowakisch", 99, 200888);
                case "zh":
                    return accessor.Tx("Chinesisch (vereinfacht)", 99, 200889);
                case "hu":
                    return accessor.Tx("Ungarisch", 99, 200890);
                case "fa":
                    return accessor.Tx("Persisch", 99, 200891);
                case "sl":
                    return accessor.Tx("Slowenisch", 99, 200892);
                case "bg":
                    return accessor.Tx("Bulgarisch", 99, 200893);
                case "nl-fl":
                    return accessor.Tx("Flämisch", 99, 16887);
                case "et":
                    return accessor.Tx("Estnisch", 99, 16888);
                case "uk":
                    return accessor.Tx("Ukrainisch", 99, 16889);
                case "lt":
                    return accessor.Tx("Litauisch", 99, 16890);
                case "ro":
                    return accessor.Tx("Rumänisch", 99, 16985);
                case "he":
                    return accessor.Tx("Hebräisch", 99, 17514);
                case "pt":
                    return accessor.Tx("Portugiesisch-PT", 99, 17991);
                case "sr":
                    return accessor.Tx("Serbisch", 99, 19192);
                case "pt-br":
                    return accessor.Tx("Portugiesisch-BR", 99, 202536);
                case "en-au":
                    return accessor.Tx("Englisch (Australien)", 99, 204257);
                case "lv":
                    return accessor.Tx("Lettisch", 99, 205585);
                case "ar":
                    return accessor.Tx("Arabisch", 99, 206124);
                case "be":
                    return accessor.Tx("Französisch (Belgisch)", 99, 209147);
                case "kr":
                    return accessor.Tx("Koreanisch", 99, 209148);
                case "ba":
                    return accessor.Tx("Bosnisch", 99, 209649);
                case "me":
                    return accessor.Tx("Montenegrinisch", 99, 209650);
                case "mk":
                    return accessor.Tx("Mazedonisch", 99, 209651);
                case "vi":
                    return accessor.Tx("Vietnamesisch", 99, 2112274);
                case "th":
                    return accessor.Tx("Thailändisch", 99, 2112438);
                case "zh-tw":
                    return accessor.Tx("Chinesisch (traditionell)", 99, 2117268);
            }
            // A code with no case, such as "xx", gets an empty string rather than an exception; a
            // null isoCode, by contrast, throws NullReferenceException at the ToLower call.
            return "";
        }
    }
}
