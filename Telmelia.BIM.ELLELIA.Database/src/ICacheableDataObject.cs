/*
 * Contract for objects that expose a single ClearCaches operation.
 */
namespace Telmelia.BIM.ELLELIA.Database
{
    public interface ICacheableDataObject
    {
        void ClearCaches();
    }
}
