/*
 * Contract for anything that can map a translation key to text.
 */
namespace Telmelia.Framework.Translation
{
    public interface ILanguageSource
    {
        string GetTranslationByKey(string key);
    }
}
