using System;

namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Reference to a geometry, used to match elements from the surface with their geometry.
    /// </summary>
    public sealed class GeometryReference : ISurfaceablePart
    {
        /// <summary>
        /// A new identifier is made per instance, so references with the same Reference string
        /// still have different SurfaceIdentifier values.
        /// </summary>
        public Guid SurfaceIdentifier { get; } = Guid.NewGuid();

        public GeometryReference(string reference, SurfaceColor surfaceColor)
        {
            Reference = reference ?? throw new ArgumentNullException(nameof(reference));
            SurfaceColor = surfaceColor ?? throw new ArgumentNullException(nameof(surfaceColor));
        }

        public string Reference { get; }

        public SurfaceColor SurfaceColor { get; }
    }
}
