/*
 * Model part wrapping a GeometryContainer, which must not be null; the optional tag is passed to
 * ProvidedModelPart unchanged.
 */
using System;
using Telmelia.BIM.Gdx.Core.Geometry;

namespace Telmelia.BIM.Gdx.Provider.Geometry
{
    public sealed class GeometryModelPart : ProvidedModelPart
    {
        public GeometryContainer Geometry { get; }

        public GeometryModelPart(GeometryContainer geometry, object tag = null)
            : base(tag)
        {
            Geometry = geometry ?? throw new ArgumentNullException(nameof(geometry));
        }
    }
}
