namespace Telmelia.Framework.Translation
{
    // Callers name the two identifiers of Tx differently by area (scopeId/id, tableId/captionId,
    // origin/id). A method cannot differ by parameter names alone, so each naming is an extension
    // of its own that hands on to Translation.Tx.

    public static class TranslationScopeExtensions
    {
        public static string Tx(this Translation translation, string inputText, int scopeId, int id, params string[] arguments)
        {
            return translation.Tx(inputText, scopeId, id, arguments);
        }
    }

    public static class TranslationTableExtensions
    {
        public static string Tx(this Translation translation, string inputText, int tableId, int captionId, params string[] arguments)
        {
            return translation.Tx(inputText, tableId, captionId, arguments);
        }
    }

    public static class TranslationOriginExtensions
    {
        public static string Tx(this Translation translation, string inputText, int origin, int id, params string[] arguments)
        {
            return translation.Tx(inputText, origin, id, arguments);
        }
    }
}
