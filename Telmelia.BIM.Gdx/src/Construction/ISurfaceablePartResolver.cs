/*
 * Resolves a payload of type T into surface results keyed by each surfaceable part.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction
{
    public interface ISurfaceablePartResolver<in T> where T: NodePayload
    {
        Dictionary<ISurfaceablePart, SurfaceResolved> ResolveSurfaceableParts(T payload);
    }
}
