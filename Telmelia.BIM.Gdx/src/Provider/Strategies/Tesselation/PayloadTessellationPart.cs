/*
 * Pairs a geometry lookup with an optional tag as an immutable value.
 */
using Telmelia.BIM.Gdx.Core.Geometry;
using System;

namespace Telmelia.BIM.Gdx.Provider.Strategies.Tesselation
{
    /// <summary>
    /// One interconnected part of a <see cref="PayloadTessellation"/>.
    /// </summary>
    /// <seealso cref="PayloadTessellationPartBuilder"/>
    public readonly struct PayloadTessellationPart
    {
        public GeometryLookup Geometry { get; }
        public object Tag { get; }

        public PayloadTessellationPart(GeometryLookup geometry, object tag = null)
        {
            // A null geometry is rejected, so instances made through this constructor always have
            // one.
            this.Geometry = geometry ?? throw new ArgumentNullException(nameof(geometry));
            this.Tag = tag;
        }

        public PayloadTessellationPart CloneGeometry()
        {
            // Only the geometry is copied. The tag stays the same reference.
            return new PayloadTessellationPart(new GeometryLookup(this.Geometry), this.Tag);
        }
    }
}
