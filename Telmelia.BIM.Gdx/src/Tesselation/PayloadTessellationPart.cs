/*
 * Pairs a surfaceable part with the geometry generated for it; null for either argument throws
 * ArgumentNullException.
 */
using System;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;

namespace Telmelia.BIM.Gdx.Tesselation {
  public sealed class PayloadTessellationPart {
    public ISurfaceablePart SurfaceablePart { get; }

    public GeometryLookup Geometry { get; }

    public PayloadTessellationPart(ISurfaceablePart surfaceablePart, GeometryLookup geometry) {
      SurfaceablePart = surfaceablePart ?? throw new ArgumentNullException(nameof(surfaceablePart));
      Geometry = geometry ?? throw new ArgumentNullException(nameof(geometry));
    }
  }
}
