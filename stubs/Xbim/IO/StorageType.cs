// Replacement for Xbim.IO (not the real Xbim library): the storage kinds 020 IFC uses.
namespace Xbim.IO
{
    /// <summary>
    /// File formats a store can be saved as.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// IFC STEP physical file (ISO 10303-21).
        /// </summary>
        Ifc
    }

    /// <summary>
    /// Where a store keeps its entities.
    /// </summary>
    public enum XbimStoreType
    {
        InMemoryModel
    }
}
