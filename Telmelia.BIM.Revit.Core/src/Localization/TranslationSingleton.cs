/*
 * Process-wide holder of one Translation. Setup creates it with default "de", reading from a
 * ".translations" folder next to this assembly. Instance stays null until Setup has run, and
 * ApplyLanguage needs Setup to have run first. A second Setup replaces the instance, and observers
 * attached to the earlier one stay with it.
 */
using System;
using System.Globalization;
using System.IO;
using Telmelia.Framework.Translation.Core.Interfaces;

namespace Telmelia.BIM.Revit.Core.Localization
{
    public static class TranslationSingleton
    {
        private static Translation _instance;

        public static ITranslationAccessor Instance => _instance;

        public static void Setup()
        {
            var pathDll = typeof(TranslationSingleton).Assembly.Location;
            // GetDirectoryName returns null for a root path. That case throws
            // DirectoryNotFoundException with the assembly path instead of building a bad combined
            // path.
            var translationDirectory = Path.Combine(
                Path.GetDirectoryName(pathDll) ?? throw new DirectoryNotFoundException(pathDll), ".translations");
            _instance = new Translation("de", translationDirectory);
        }
        
        public static void ApplyLanguage(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException(nameof(cultureInfo));
            }

            _instance.ApplyLanguage(cultureInfo);
        }
    }
}
