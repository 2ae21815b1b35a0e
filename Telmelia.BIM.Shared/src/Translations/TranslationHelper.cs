/*
 * Loads translation streams for requested cultures from the translator's assembly and hands them
 * to the ITranslator. When no stream can be found, it applies the default language instead. A
 * culture resolves to a resource name through LanguageFileMap, with fallback to the parent
 * culture. A resource counts as a translation only if its first line is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Telmelia.BIM.Shared.Reflection.Extensions;

namespace Telmelia.BIM.Shared.Translations
{
    public sealed class TranslationHelper
    {
        private readonly ITranslator _translator;
        private readonly LanguageFileMap _languageFileMap = new LanguageFileMap();

        public TranslationHelper(ITranslator translator)
        {
            if (translator == null) throw new ArgumentNullException(nameof(translator));

            _translator = translator;
        }

        public void ApplyCurrentCultureLanguage()
        {
            ApplyLanguage(CultureInfo.CurrentUICulture);
        }

        public void ApplyDefaultLanguage()
        {
            _translator.ApplyDefaultLanguage();
        }

        /// <summary>
        /// Null entries and cultures whose LCID equals the default language's are skipped. The
        /// streams keep the order of the arguments.
        /// </summary>
        public void ApplyLanguage(params CultureInfo[] cultureInfos)
        {
            if (cultureInfos == null) throw new ArgumentNullException(nameof(cultureInfos));

            var translationStreams = new List<Stream>();
            foreach (var cultureInfo in cultureInfos)
            {
                if (cultureInfo == null)
                {
                    continue;
                }

                // The default language needs no translation file
                if (cultureInfo.LCID == _translator.DefaultLanguage.LCID)
                {
                    continue;
                }

                if (GetTranslationStream(cultureInfo, out var stream))
                {
                    translationStreams.Add(stream);
                }
            }

            // Also reached when every culture was skipped or had no resource, for example when the
            // only culture passed is the default language.
            if (translationStreams.Count == 0)
            {
                ApplyDefaultLanguage();
                return;
            }

            // The streams are handed over open and this class never disposes them.
            _translator.ApplyLanguages(translationStreams.ToArray());
        }

        public bool GetTranslationStream(CultureInfo cultureInfo, out Stream translationStream)
        {
            translationStream = null;
            // Passing true lets a specific culture without its own mapping use its parent's file.
            var resourceName = _languageFileMap.GetRelativeLanguageFileName(cultureInfo, true);

            if (string.IsNullOrEmpty(resourceName))
            {
                return false;
            }

            var stream = _translator.TranslationAssembly.GetResource(resourceName, StringComparison.OrdinalIgnoreCase);
            if (stream == null)
            {
                return false;
            }

            var isEmpty = false;
            // leaveOpen is true, so disposing the reader leaves the stream usable.
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                var line = reader.ReadLine();
                if (string.IsNullOrEmpty(line))
                {
                    isEmpty = true;
                }
            }

            // The reader may have read ahead past the first line, so the stream is rewound before
            // any further use.
            stream.Position = 0;

            // A resource whose first line is empty is treated as having no translation, and its
            // stream is closed.
            if (isEmpty)
            {
                stream.Dispose();
                return false;
            }

            translationStream = stream;
            return true;
        }

        public bool ContainsTranslation(CultureInfo cultureInfo)
        {
            if (cultureInfo.LCID == _translator.DefaultLanguage.LCID)
            {
                // The default language is always available
                return true;
            }

            // Opens the stream only to test that it exists, then disposes it at once.
            if (!GetTranslationStream(cultureInfo, out var stream))
            {
                return false;
            }

            stream.Dispose();

            return true;
        }
    }
}
