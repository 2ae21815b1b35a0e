using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Defines the <see cref="SupportedLanguages" />
    /// </summary>
    internal static class SupportedLanguages
    {
        /// <summary>
        /// Defines the _languagesByIsoCode
        /// </summary>
        private static readonly Dictionary<string, ILanguage> _languagesByIsoCode = new Dictionary<string, ILanguage>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the value of the DE
        /// </summary>
        public static ILanguage DE { get; } = RegisterLanguage(new Language("de", "Deutsch"));
        /// <summary>
        /// Gets the value of the EN
        /// </summary>
        public static ILanguage EN { get; } = RegisterLanguage(new Language("en", "Englisch"));
        /// <summary>
        /// Gets the value of the FR
        /// </summary>
        public static ILanguage FR { get; } = RegisterLanguage(new Language("fr", "Französisch"));
        /// <summary>
        /// Gets the value of the PL
        /// </summary>
        public static ILanguage PL { get; } = RegisterLanguage(new Language("pl", "Polnisch"));
        /// <summary>
        /// Gets the value of the DA
        /// </summary>
        public static ILanguage DA { get; } = RegisterLanguage(new Language("da", "Dänisch"));
        /// <summary>
        /// Gets the value of the CS
        /// </summary>
        public static ILanguage CS { get; } = RegisterLanguage(new Language("cs", "Tschechisch"));
        /// <summary>
        /// Gets the value of the SV
        /// </summary>
        public static ILanguage SV { get; } = RegisterLanguage(new Language("sv", "Schwedisch"));
        /// <summary>
        /// Gets the value of the EL
        /// </summary>
        public static ILanguage EL { get; } = RegisterLanguage(new Language("el", "Griechisch"));
        /// <summary>
        /// Gets the value of the IT
        /// </summary>
        public static ILanguage IT { get; } = RegisterLanguage(new Language("it", "Italienisch"));
        /// <summary>
        /// Gets the value of the HR
        /// </summary>
        public static ILanguage HR { get; } = RegisterLanguage(new Language("hr", "Kroatisch"));
        /// <summary>
        /// Gets the value of the RU
        /// </summary>
        public static ILanguage RU { get; } = RegisterLanguage(new Language("ru", "Russisch"));
        /// <summary>
        /// Gets the value of the NL
        /// </summary>
        public static ILanguage NL { get; } = RegisterLanguage(new Language("nl", "Niederländisch"));
        /// <summary>
        /// Gets the value of the TR
        /// </summary>
        public static ILanguage TR { get; } = RegisterLanguage(new Language("tr", "Türkisch"));
        /// <summary>
        /// Gets the value of the ES
        /// </summary>
        public static ILanguage ES { get; } = RegisterLanguage(new Language("es", "Spanisch"));
        /// <summary>
        /// Gets the value of the FI
        /// </summary>
        public static ILanguage FI { get; } = RegisterLanguage(new Language("fi", "Finnisch"));
        /// <summary>
        /// Gets the value of the EN_US
        /// </summary>
        public static ILanguage EN_US { get; } = RegisterLanguage(new Language("en-US", "Amerikanisch"));
        /// <summary>
        /// Gets the value of the IS
        /// </summary>
        public static ILanguage IS { get; } = RegisterLanguage(new Language("is", "Isländisch"));
        /// <summary>
        /// Gets the value of the NO
        /// </summary>
        public static ILanguage NO { get; } = RegisterLanguage(new Language("no", "Norwegisch"));
        /// <summary>
        /// Gets the value of the SK
        /// </summary>
        public static ILanguage SK { get; } = RegisterLanguage(new Language("sk", "Slowakisch"));
        /// <summary>
        /// Gets the value of the ZH
        /// </summary>
        public static ILanguage ZH { get; } = RegisterLanguage(new Language("zh", "Chinesisch (vereinfacht)"));
        /// <summary>
        /// Gets the value of the HU
        /// </summary>
        public static ILanguage HU { get; } = RegisterLanguage(new Language("hu", "Ungarisch"));
        /// <summary>
        /// Gets the value of the FA
        /// </summary>
        public static ILanguage FA { get; } = RegisterLanguage(new Language("fa", "Persisch"));
        /// <summary>
        /// Gets the value of the SL
        /// </summary>
        public static ILanguage SL { get; } = RegisterLanguage(new Language("sl", "Slowenisch"));
        /// <summary>
        /// Gets the value of the BG
        /// </summary>
        public static ILanguage BG { get; } = RegisterLanguage(new Language("bg", "Bulgarisch"));
        /// <summary>
        /// Gets the value of the NL_FL
        /// </summary>
        public static ILanguage NL_FL { get; } = RegisterLanguage(new Language("nl-FL", "Flämisch"));
        /// <summary>
        /// Gets the value of the ET
        /// </summary>
        public static ILanguage ET { get; } = RegisterLanguage(new Language("et", "Estnisch"));
        /// <summary>
        /// Gets the value of the UK
        /// </summary>
        public static ILanguage UK { get; } = RegisterLanguage(new Language("uk", "Ukrainisch"));
        /// <summary>
        /// Gets the value of the LT
        /// </summary>
        public static ILanguage LT { get; } = RegisterLanguage(new Language("lt", "Litauisch"));
        /// <summary>
        /// Gets the value of the RO
        /// </summary>
        public static ILanguage RO { get; } = RegisterLanguage(new Language("ro", "Rumänisch"));
        /// <summary>
        /// Gets the value of the HE
        /// </summary>
        public static ILanguage HE { get; } = RegisterLanguage(new Language("he", "Hebraeisch"));
        /// <summary>
        /// Gets the value of the PT
        /// </summary>
        public static ILanguage PT { get; } = RegisterLanguage(new Language("pt", "Portugiesisch-PT"));
        /// <summary>
        /// Gets the value of the SR
        /// </summary>
        public static ILanguage SR { get; } = RegisterLanguage(new Language("sr", "Serbisch"));
        /// <summary>
        /// Gets the value of the PT_BR
        /// </summary>
        public static ILanguage PT_BR { get; } = RegisterLanguage(new Language("pt-BR", "Portugiesisch-BR"));
        /// <summary>
        /// Gets the value of the EN_AU
        /// </summary>
        public static ILanguage EN_AU { get; } = RegisterLanguage(new Language("en-AU", "Englisch (Australien)"));
        /// <summary>
        /// Gets the value of the LV
        /// </summary>
        public static ILanguage LV { get; } = RegisterLanguage(new Language("lv", "Lettisch"));
        /// <summary>
        /// Gets the value of the AR
        /// </summary>
        public static ILanguage AR { get; } = RegisterLanguage(new Language("ar", "Arabisch"));
        /// <summary>
        /// Gets the value of the BE
        /// </summary>
        public static ILanguage BE { get; } = RegisterLanguage(new Language("be", "Französisch (Belgisch)"));
        /// <summary>
        /// Gets the value of the KR
        /// </summary>
        public static ILanguage KR { get; } = RegisterLanguage(new Language("kr", "Koreanisch"));
        /// <summary>
        /// Gets the value of the BA
        /// </summary>
        public static ILanguage BA { get; } = RegisterLanguage(new Language("ba", "Bosnisch"));
        /// <summary>
        /// Gets the value of the ME
        /// </summary>
        public static ILanguage ME { get; } = RegisterLanguage(new Language("me", "Montenegrinisch"));
        /// <summary>
        /// Gets the value of the MK
        /// </summary>
        public static ILanguage MK { get; } = RegisterLanguage(new Language("mk", "Mazedonisch"));
        /// <summary>
        /// Gets the value of the VI
        /// </summary>
        public static ILanguage VI { get; } = RegisterLanguage(new Language("vi", "Vietnamesisch"));
        /// <summary>
        /// Gets the value of the TH
        /// </summary>
        public static ILanguage TH { get; } = RegisterLanguage(new Language("th", "Thailändisch"));
        /// <summary>
        /// Gets the value of the ZH_TW
        /// </summary>
        public static ILanguage ZH_TW { get; } = RegisterLanguage(new Language("zh-TW", "Chinesisch (traditionell)"));

        /// <summary>
        /// The RegisterLanguage
        /// </summary>
        /// <param name="languageInformation">The languageInformation</param>
        /// <returns>The <see cref="Language"/></returns>
        private static Language RegisterLanguage(Language languageInformation)
        {
            // The indexer overwrites any earlier registration with the same code instead of
            // throwing.
            _languagesByIsoCode[languageInformation.IsoCode] = languageInformation;

            return languageInformation;
        }

        /// <summary>
        /// The GetLanguages
        /// </summary>
        /// <returns>The <see cref="IReadOnlyList{ILanguage}"/></returns>
        public static IReadOnlyList<ILanguage> GetLanguages()
        {
            // Returns a copy, so callers cannot change the registry.
            return _languagesByIsoCode.Values.ToList();
        }

        /// <summary>
        /// The TryGetLanguageByIsoCode
        /// </summary>
        /// <param name="isoCode">The isoCode</param>
        /// <param name="value">The value</param>
        /// <returns>The bool</returns>
        public static bool TryGetLanguageByIsoCode(string isoCode, out ILanguage value)
        {
            // A null code throws an ArgumentNullException from the dictionary.
            return _languagesByIsoCode.TryGetValue(isoCode, out value);
        }
    }
}
