/*
 * Payload for hardware nodes that carries the geometry references for its surface elements; the
 * list must be non-null but may be empty.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Plain payload type for hardware nodes.
    /// </summary>
    public sealed class HardwarePart : NodePayload
    {
        public IReadOnlyList<GeometryReference> GeometryReferences { get; }
        public HardwarePart(IReadOnlyList<GeometryReference> geometryReferences)
        {
            GeometryReferences = geometryReferences ?? throw new ArgumentNullException(nameof(geometryReferences));
        }
    }
}
