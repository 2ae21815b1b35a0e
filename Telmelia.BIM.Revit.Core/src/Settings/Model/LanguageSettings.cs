/*
 * Holds two optional language numbers, both null by default. ApplyFrom copies them as they are, so
 * a null in the source clears the value here instead of keeping it, and a null source throws.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public sealed class LanguageSettings : ISettingsContainer<LanguageSettings>
    {
        public int? UserDefinedLanguage { get; set; }
        public int? UserDefinedFallbackLanguage { get; set; }

        public void ApplyFrom(LanguageSettings fromSettings)
        {
            if (fromSettings == null)
                throw new ArgumentNullException(nameof(fromSettings));

            UserDefinedLanguage = fromSettings.UserDefinedLanguage;
            UserDefinedFallbackLanguage = fromSettings.UserDefinedFallbackLanguage;
        }
    }
}
