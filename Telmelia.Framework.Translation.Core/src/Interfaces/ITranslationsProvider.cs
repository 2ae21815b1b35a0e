/*
 * Creates an accessor for one language plus ordered fallback languages to try after it.
 */
using Telmelia.Framework.Translation.Core.Impl;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    public interface ITranslationsProvider
    {
        ITranslationAccessor GetTranslationAccessor(ILanguage language, params ILanguage[] fallbackLanguages);
    }
}
