using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.Core.Environment
{
    /// <summary>
    ///     Holds translations required in core logic
    /// </summary>
    public sealed class EnvironmentTranslator : ITranslator
    {
        /// <summary>
        ///     Gets the assembly holding the translations
        /// </summary>
        public Assembly TranslationAssembly { get; } = typeof(EnvironmentTranslator).Assembly;

        /// <summary>
        ///     Gets the default culture
        /// </summary>
        public CultureInfo DefaultLanguage { get; } = new CultureInfo("de-DE");

        /// <summary>
        ///     Sets the translation languages
        /// </summary>
        /// <param name="streams"> </param>
        public void ApplyLanguages(Stream[] streams)
        {
            if (streams == null)
            {
                throw new ArgumentNullException(nameof(streams));
            }

            // There is one language source per stream, kept in the order given. An empty array
            // passes an empty source array on, while a null array is rejected above.
            var languageSources = new ILanguageSource[streams.Length];
            for (var index = 0; index < streams.Length; index++)
            {
                languageSources[index] = new StreamLanguageSource(streams[index]);
            }

            GlobalTranslation.GetInstance(languageSources);
        }

        /// <summary>
        ///     Applies the default source
        /// </summary>
        public void ApplyDefaultLanguage()
        {
            // This uses no stream at all, unlike ApplyLanguages.
            GlobalTranslation.GetDefaultInstance();
        }
    }
}
