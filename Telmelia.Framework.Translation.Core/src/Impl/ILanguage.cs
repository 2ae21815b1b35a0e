/*
 * A language identified by its ISO code, with a display name.
 */
namespace Telmelia.Framework.Translation.Core.Impl
{
    public interface ILanguage
    {
        string IsoCode { get; }

        string Name { get; }
    }
}
