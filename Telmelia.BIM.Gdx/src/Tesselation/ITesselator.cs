/*
 * Supports tells whether a payload can be tessellated before Tesselate is asked for one at a
 * level.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Tesselation
{
    public interface ITesselator
    {
        bool Supports(NodePayload data);

        PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level);
    }
}
