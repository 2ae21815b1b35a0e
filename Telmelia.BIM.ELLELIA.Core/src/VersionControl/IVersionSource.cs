/*
 * Contract for types that export their state as a snapshot and restore it.
 */
namespace Telmelia.BIM.ELLELIA.Core.VersionControl
{
    public interface IVersionSource<T> where T : class
    {
        T GenerateSnapshot();
        void ApplySnapshot(T snapshot);
    }
}
