/*
 * Callbacks an accessor invokes for each identified lookup, split by whether it succeeded.
 */
namespace Telmelia.Framework.Translation.Core.Interfaces
{
    public interface ITranslationObserver
    {
        void TranslationSucessful(string inputText, int productId, int tranlationId);

        void TranslationFailed(string inputText, int productId, int tranlationId);
    }
}
