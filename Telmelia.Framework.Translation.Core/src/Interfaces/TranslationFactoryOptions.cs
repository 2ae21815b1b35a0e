using System.Globalization;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Defines the <see cref="TranslationFactoryOptions" />
    /// </summary>
    public class TranslationFactoryOptions
    {
        /// <summary>
        /// Gets or sets the value of the TranslationDirectoryPath
        /// </summary>
        public string TranslationDirectoryPath { get; set; }

        /// <summary>
        /// Gets or sets the value of the SourceCodeCulture
        /// </summary>
        public CultureInfo SourceCodeCulture { get; set; } = CultureInfo.GetCultureInfo("de");

        /// <summary>
        /// Gets or sets the value of the ThrowIfLanguageNotFound
        /// </summary>
        public bool ThrowIfLanguageNotFound { get; set; }
    }
}
