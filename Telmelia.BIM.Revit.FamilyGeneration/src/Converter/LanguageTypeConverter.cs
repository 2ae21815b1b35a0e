/*
 * Maps Revit's LanguageType to a CultureInfo: each listed language gets one fixed culture with its
 * region, Unknown gets the invariant culture, and any other value throws.
 */
using System;
using System.Globalization;
using Autodesk.Revit.ApplicationServices;

namespace Telmelia.BIM.Revit.FamilyGeneration.Converter
{
    /// <summary>The culture of the language Revit runs in.</summary>
    public static class LanguageTypeConverter
    {
        public static CultureInfo ToCultureInfo(LanguageType languageType)
        {
            switch (languageType)
            {
                // GetCultureInfo hands out cached, read-only cultures, so repeated calls give the
                // same instance and no caller can change its formats.
                case LanguageType.English_USA: return CultureInfo.GetCultureInfo("en-US");
                // The two English variants stay apart because their formats differ; en-GB writes
                // dates day first, en-US month first.
                case LanguageType.English_GB: return CultureInfo.GetCultureInfo("en-GB");
                case LanguageType.German: return CultureInfo.GetCultureInfo("de-DE");
                case LanguageType.Spanish: return CultureInfo.GetCultureInfo("es-ES");
                case LanguageType.French: return CultureInfo.GetCultureInfo("fr-FR");
                case LanguageType.Italian: return CultureInfo.GetCultureInfo("it-IT");
                case LanguageType.Dutch: return CultureInfo.GetCultureInfo("nl-NL");
                case LanguageType.Chinese_Simplified: return CultureInfo.GetCultureInfo("zh-CN");
                case LanguageType.Chinese_Traditional: return CultureInfo.GetCultureInfo("zh-TW");
                case LanguageType.Japanese: return CultureInfo.GetCultureInfo("ja-JP");
                case LanguageType.Korean: return CultureInfo.GetCultureInfo("ko-KR");
                case LanguageType.Russian: return CultureInfo.GetCultureInfo("ru-RU");
                case LanguageType.Czech: return CultureInfo.GetCultureInfo("cs-CZ");
                case LanguageType.Polish: return CultureInfo.GetCultureInfo("pl-PL");
                case LanguageType.Hungarian: return CultureInfo.GetCultureInfo("hu-HU");
                case LanguageType.Brazilian_Portuguese: return CultureInfo.GetCultureInfo("pt-BR");
                // Unknown does not throw; it falls back to the culture-neutral invariant formats.
                case LanguageType.Unknown: return CultureInfo.InvariantCulture;
                // Any LanguageType member without a case above lands here, and the exception
                // carries the offending value.
                default: throw new ArgumentOutOfRangeException(nameof(languageType), languageType, null);
            }
        }
    }
}
