/*
 * Dictionary-backed base source whose subclasses fill Translations in their constructors; a
 * missing key yields null, so Translation moves on to the next source.
 */
using System.Collections.Generic;

namespace Telmelia.Framework.Translation
{
    public abstract class LanguageSource : ILanguageSource
    {
        protected IDictionary<string, string> Translations { get; set; }

        public virtual string GetTranslationByKey(string key)
        {
            if (Translations.ContainsKey(key))
            {
                return Translations[key];
            }
            return null;
        }
    }
}
