using System.Globalization;
using System.IO;
using System.Reflection;

namespace Telmelia.BIM.Shared.Translations
{
    public interface ITranslator
    {
        /// <summary>
        /// The assembly that is containing the translation files
        /// </summary>
        Assembly TranslationAssembly { get; }

        /// <summary>
        /// The default language of the translator
        /// </summary>
        CultureInfo DefaultLanguage { get; }

        /// <summary>
        /// Called when no translation stream was found, to restore the built-in texts.
        /// </summary>
        void ApplyDefaultLanguage();

        /// <summary>
        /// Receives streams in the order the cultures were requested; the helper does not dispose
        /// them after the call.
        /// </summary>
        void ApplyLanguages(Stream[] streams);
    }
}
