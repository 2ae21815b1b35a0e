/*
 * Carries a node payload made of two glass contour paths, an inner and an outer one; the
 * constructor rejects null for either, so both are always set.
 */
using System;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Geometry;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml
{
    public sealed class GlassPolygons : NodePayload
    {
        public GlassPolygons(Path innerContour, Path outerContour)
        {
            InnerContour = innerContour ?? throw new ArgumentNullException(nameof(innerContour));
            OuterContour = outerContour ?? throw new ArgumentNullException(nameof(outerContour));
        }

        public Path InnerContour { get; }

        public Path OuterContour { get; }
    }
}
