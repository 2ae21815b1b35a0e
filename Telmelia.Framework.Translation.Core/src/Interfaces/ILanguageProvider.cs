using System.Collections.Generic;
using Telmelia.Framework.Translation.Core.Impl;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Resolves ISO codes to languages that have translations.
    /// </summary>
    public interface ILanguageProvider
    {
        /// <summary>
        /// Gives the primary language and its fallbacks, in order.
        /// </summary>
        IReadOnlyList<ILanguage> GetTranslatedLanguages(string isoCode, params string[] fallbackIsoCodes);

        ILanguage GetByIsoCode(string languageCode);

        /// <summary>
        /// Gives the languages that have translations, named in the given language.
        /// </summary>
        IReadOnlyList<ILanguage> GetLanguages(string isoCode);
    }
}
