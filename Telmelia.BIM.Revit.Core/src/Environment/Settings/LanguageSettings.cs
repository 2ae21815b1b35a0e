using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     Holds settings for language selection
    /// </summary>
    public sealed class LanguageSettings : ISettings<LanguageSettings>
    {
        /// <summary>
        ///     Gets or sets the initially used custom culture info id
        /// </summary>
        public int? UserDefinedLanguage { get; set; }

        /// <summary>
        ///     Gets or sets a fallback custom culture info id
        /// </summary>
        public int? UserDefinedFallbackLanguage { get; set; }

        /// <summary>
        ///     Applies all values from the provided instance. Values are copied.
        /// </summary>
        public void ApplyFrom(LanguageSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // Null means no user-defined id is set. Nulls are copied too, so applying from a
            // source without a value clears any value held here.
            this.UserDefinedLanguage = fromSettings.UserDefinedLanguage;
            this.UserDefinedFallbackLanguage = fromSettings.UserDefinedFallbackLanguage;
        }
    }
}
