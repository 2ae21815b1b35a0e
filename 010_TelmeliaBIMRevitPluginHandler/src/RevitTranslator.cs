/*
 * Converts Revit's language to a culture and applies it as the only culture for the environment's
 * translations.
 */
using System.Globalization;
using Autodesk.Revit.ApplicationServices;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public sealed class RevitTranslator
    {
        public void Translate(LanguageType languageType)
        {
            new TranslationHelper(new EnvironmentTranslator()).ApplyLanguage(new CultureInfo[]{LanguageTypeToCultureInfoConverter.Convert(languageType)});
        }
    }
}
