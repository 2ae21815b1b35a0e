using System.Dynamic;
using Telmelia.Framework.Translation.Core.Impl;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Looks up texts by product and index over an ordered list of languages, and notifies attached
    /// observers of each Tx call.
    /// </summary>
    public interface ITranslationAccessor
    {
        string Tx(string text, int productId, int translationIndex, params string[] parameters);

        /// <summary>
        /// A text without identifiers has no translation to look up: only its "#n" placeholders
        /// are filled.
        /// </summary>
        string Tx(string text, params string[] parameters);

        /// <summary>
        /// The primary language of the accessor.
        /// </summary>
        ILanguage LanguageInformation { get; }

        string GetTranslationByIdentifiers(int productId, int translationIndex);

        void Attach(ITranslationObserver observer);

        void Detach(ITranslationObserver observer);

        void LoggingTranslationCalls(bool start);
    }
}
