using System.Dynamic;

namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Looks up texts by product and index over an ordered list of languages, and notifies attached
    /// observers of each Tx call.
    /// </summary>
    public interface ITranslationAccessor
    {
        string Tx(string text, int productId, int translationIndex, params string[] parameters);

        string GetTranslationByIdentifiers(int productId, int translationIndex);

        void Attach(ITranslationObserver observer);

        void Detach(ITranslationObserver observer);

        void LoggingTranslationCalls(bool start);
    }
}
