// Replacement for netDxf's Polyline2D (not the real netDxf library): the light-weight polyline (LWPOLYLINE) 018's
// bounding boxes test for. Nothing here creates one, so it holds only what 018 reads.
using System.Collections.Generic;

namespace netDxf.Entities
{
    public abstract class Polyline2D : EntityObject
    {
        public List<Polyline2DVertex> Vertexes { get; }
    }

    /// <summary>A vertex of a <see cref="Polyline2D"/>.</summary>
    public sealed class Polyline2DVertex
    {
        public Vector2 Position { get; }
    }
}
