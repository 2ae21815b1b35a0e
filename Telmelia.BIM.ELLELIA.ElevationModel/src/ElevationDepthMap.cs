/*
 * Looks up depth map items by grid surface, from a dictionary supplied at construction. Insertions
 * are looked up directly; edges go through an adjacent surface.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel;

using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.Shared.DataModel;

public sealed class ElevationDepthMap
{
    private readonly IReadOnlyDictionary<IUniqueIdentifiable, ElevationDepthMapItem> _absoluteDepthMap;

    public ElevationDepthMap(IReadOnlyDictionary<IUniqueIdentifiable, ElevationDepthMapItem> absoluteDepthMap)
    {
        _absoluteDepthMap = absoluteDepthMap ?? throw new ArgumentNullException(nameof(absoluteDepthMap));
    }

    public ElevationDepthMapItem GetDepthMapItemFromInsertion(Surface insertion)
    {
        if (insertion == null)
        {
            throw new ArgumentNullException(nameof(insertion));
        }

        // The dictionary indexer throws KeyNotFoundException when the surface has no entry.
        return this._absoluteDepthMap[insertion];
    }

    public ElevationDepthMapItem GetDepthMapItemForEdge(Edge edge)
    {
        if (edge == null)
        {
            throw new ArgumentNullException(nameof(edge));
        }

        // Side 1 is used when both sides exist. Side 2 is used only when side 1 is null, and an
        // edge with neither side throws.
        if (edge.SurfaceSide1 != null)
        {
            return this._absoluteDepthMap[edge.SurfaceSide1];
        }

        if (edge.SurfaceSide2 != null)
        {
            return this._absoluteDepthMap[edge.SurfaceSide2];
        }

        throw new Exception($"Cannot retrieve {nameof(ElevationDepthMapItem)} from {nameof(Edge)} {edge.UniqueIdentifier:B}");
    }
}
