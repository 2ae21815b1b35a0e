/*
 * Contract for parts that compute a node payload's bounding box at a simplification level, gated
 * by Supports.
 */
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Construction.Bounds
{
    public interface IBoundingBoxCalculatorPart
    {
        BoundingBox Calculate(NodePayload data, LogiKalSimplificationLevel level);

        bool Supports(NodePayload data, LogiKalSimplificationLevel lod);
    }
}
