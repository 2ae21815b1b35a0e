using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Translates the family generation's texts with the plug-in's translation; before the plug-in has set it up the
    /// German source text is used, with "#1", "#2"... replaced by the arguments as the translation does.
    /// </summary>
    internal static class GenerationTranslation
    {
        internal static string Tx(string text, params string[] arguments)
        {
            var translation = TranslationSingleton.Instance;
            if (translation != null)
                return translation.Tx(text, arguments);

            for (var index = arguments.Length; index > 0; index--)
                text = text.Replace("#" + index, arguments[index - 1]);

            return text;
        }
    }
}
