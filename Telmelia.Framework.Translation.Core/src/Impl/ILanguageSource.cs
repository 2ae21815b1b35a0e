/*
 * Looks up a translated text by its string key.
 */
namespace Telmelia.Framework.Translation.Core.Impl
{
    public interface ILanguageSource
    {
        string GetTranslationByKey(string key);
    }
}
