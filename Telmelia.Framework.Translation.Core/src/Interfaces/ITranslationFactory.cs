/*
 * Declares creation of language providers, translation providers, and accessors chosen by ISO code
 * with fallback codes.
 */
using Telmelia.Framework.Translation.Core.Impl;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    public interface ITranslationFactory
    {
        ILanguageProvider CreateLanguageProvider();
        ITranslationsProvider CreateTranslationsProvider();

        ITranslationAccessor CreateTranslationsAccessor(string isoCode, params string[] fallbackIsoCodes);
    }
}
