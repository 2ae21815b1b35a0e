/*
 * Marks a part that carries a Guid identifying its surface.
 */
using System;

namespace Telmelia.BIM.Gdx.Construction
{
    public interface ISurfaceablePart
    {
        Guid SurfaceIdentifier { get; }
    }
}
