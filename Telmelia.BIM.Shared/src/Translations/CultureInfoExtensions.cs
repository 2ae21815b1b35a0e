using System;
using System.Globalization;

namespace Telmelia.BIM.Shared.Translations
{
    public static class CultureInfoExtensions
    {
        /// <summary>
        /// Returns the neutral culture of the given culture, or the culture itself when it is already neutral.
        /// </summary>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public static CultureInfo ToNeutralCulture(this CultureInfo cultureInfo)
        {
            if (cultureInfo == null) throw new ArgumentNullException(nameof(cultureInfo));

            if (cultureInfo.IsNeutralCulture) return cultureInfo;

            // Parent of a specific culture is its neutral culture, e.g. "en-US" gives "en". For
            // the invariant culture, which is not neutral, Parent is the invariant culture again.
            return cultureInfo.Parent;
        }

        /// <summary>
        /// Builds a label of the neutral culture with its native and English name.
        /// </summary>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public static string ToLanguageLabel(this CultureInfo cultureInfo)
        {
            if (cultureInfo == null) throw new ArgumentNullException(nameof(cultureInfo));

            var neutralCulture = ToNeutralCulture(cultureInfo);
            // Example for "de-AT": "Deutsch (German)", so every regional variant shares its
            // language's label.
            return $"{neutralCulture.NativeName} ({neutralCulture.EnglishName})";
        }
    }
}
