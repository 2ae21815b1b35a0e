using System;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Maps short language codes to the numeric language numbers the translation system stores.
    /// These numbers are persisted, so an existing case must keep its number and a new code needs a
    /// number no other case uses.
    /// </summary>
    internal static class LanguageIdentificationNumbers
    {
        /// <summary>
        /// Gets the language idby iso code.
        /// </summary>
        /// <param name="isoCode">The iso code.</param>
        /// <returns>Returns the language Id</returns>
        public static int GetLanguageIdbyIsoCode(string isoCode)
        {
            // isoCode must not be null, or ToLower throws before any match. Lowering makes
            // matching case-insensitive, so "EN-US" and "en-US" both give 16.
            switch (isoCode.ToLower())
            {
                case "de":
                    return 1;

                case "en":
                    return 2;

                case "fr":
                    return 3;

                case "pl":
                    return 4;

                case "da":
                    return 5;

                case "cs":
                    return 6;

                case "sv":
                    return 7;

                case "el":
                    return 8;

                case "it":
                    return 9;

                case "hr":
                    return 10;

                case "ru":
                    return 11;
                case "nl":
                    return 12;
                case "tr":
                    return 13;
                case "es":
                    return 14;
                case "fi":
                    return 15;
                // Regional variants are whole strings with a hyphen and are matched exactly.
                // "en_us" or "en-GB" reaches no case and gives 0; neither falls back to the plain
                // "en" number.
                case "en-us":
                    return 16;
                //Islandic was added after the translator
                //wizard has been deliverd with 2014-2-CON
                case "is":
                    return 17;
                //Norwegian was added after the translator
                //wizard has been deliverd with 2014-2-CON
                case "no":
                    return 18;
                //Slowakian was added after the translator
                //wizard has been deliverd with 2015-1-MON
                case "sk":
                    return 19;
                //Chinese was added after the translator
                //wizard has been deliverd with 2015-1-MON
                case "zh":
                    return 20;
                //Hungarian was added after the translator
                //wizard has been deliverd with 2015-1-MON
                case "hu":
                    return 21;
                //Farsi was added after the translator
                //wizard has been deliverd with 2015-2-CON
                case "fa":
                    return 22;
                //Slovenian was added after the translator
                //wizard has been deliverd with 2015-2-CON
                case "sl":
                    return 23;
                //2016: Bulgarian was added after the translator
                //wizard has been deliverd with 2016-1-MON
                case "bg":
                    return 24;
                //2016: nl-BE was added after the translator
                //wizard has been deliverd with 2016-1-MON
                case "nl-fl":
                    // This case matches "nl-fl" only, and the result is 25. "nl-be" reaches no
                    // case here.
                    return 25;
                //2016: Estonian was added after the translator
                //wizard has been deliverd with 2016-1-MON
                case "et":
                    return 26;
                //2016: Ukrainian was added after the translator
                //wizard has been deliverd with 2016-2-CON
                case "uk":
                    return 27;
                //2016: Lithuanian was added after the translator
                //wizard has been deliverd with 2016-2-CON
                case "lt":
                    return 28;
                //2016: Romanian was added after the translator
                //wizard has been deliverd with 2016-2-CON
                case "ro":
                    return 29;
                //2017: Hebrew was added after the translator
                //wizard has been deliverd with 2017-1-MON
                case "he":
                    return 30;
                //2017: Portuguese was added after the translator
                //wizard has been deliverd with 2017-1-MON
                case "pt":
                    return 31;
                //2017: Serbian was added after the translator
                //wizard has been deliverd with 2017-2-CON
                case "sr":
                    return 32;
                //2017: Portuguese, brazil added after the translator
                //wizard has been deliverd with 2017-2-CON
                case "pt-br":
                    return 33;

                //2018-2: en-au added
                case "en-au":
                    return 34;

                //2018-3
                case "lv":
                    return 35;

                //2019-1
                case "ar":
                    return 36;
                case "be":
                    return 37;
                // Codes are compared as the plain strings written here. The switch itself never
                // checks them against any external code list.
                case "kr":
                    return 38;
                case "ba":
                    return 39;
                case "me":
                    return 40;

                //2019-2
                case "mk":
                    return 41;
                case "vi":
                    return 42;
                case "th":
                    return 43;
                //2020-2
                case "zh-tw":
                    // The numbers are not contiguous: the previous case returns 43, this one
                    // returns 45, and no case in this switch returns 44.
                    return 45;               
            }
            // Zero is the result for any code with no case, including the empty string. No case
            // returns 0, so callers can treat 0 as "unknown language".
            return 0;
        }
    }
}
