using System;
using Telmelia.BIM.Gdx.Provider.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Events
{
    /// <summary>
    /// Moves a node's part to a new place. The transformation must not be null.
    /// </summary>
    public sealed class ProviderUpdateTransformationEvent : ProviderUpdateEvent
    {
        public ProviderUpdateTransformationEvent(GeometryTransformation transformation)
        {
            Transformation = transformation ?? throw new ArgumentNullException(nameof(transformation));
        }

        public GeometryTransformation Transformation { get; }
    }
}
