/*
 * Tesselates hardware parts by looking up prepared geometry under each of the part's geometry
 * reference keys, in a dictionary supplied at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Tesselation {
  public sealed class HardwareTesselatorPart : ITesselator {
    private readonly IReadOnlyDictionary<string, IReadOnlyList<GeometryLookup>> _wavefrontElements;

    public HardwareTesselatorPart(IReadOnlyDictionary<string, IReadOnlyList<GeometryLookup>> wavefrontElements) {
      _wavefrontElements = wavefrontElements ?? throw new ArgumentNullException(nameof(wavefrontElements));
    }

    public bool Supports(NodePayload data) => data is HardwarePart;

    public PayloadTessellation Tesselate(NodePayload data, LogiKalSimplificationLevel level) {
      if (!(data is HardwarePart hardwarePart))
        throw new ArgumentException("Invalid type of data.");
      var payloadTessellationPartList = new List<PayloadTessellationPart>();
      // References missing from the dictionary are skipped without error, and null entries in a
      // found list are filtered out. A part with no matches therefore yields a tessellation with
      // no parts.
      foreach (var geometryReference in hardwarePart.GeometryReferences)
        if (_wavefrontElements.TryGetValue(geometryReference.Reference, out var geometryLookups)) {
          foreach (var preparedGeometry in geometryLookups.Where(geometryLookup => geometryLookup != null)) {
            // Each tessellation part is tagged with the geometry reference rather than the
            // hardware part, and holds a new GeometryLookup built from the prepared one.
            payloadTessellationPartList.Add(new PayloadTessellationPart(geometryReference, new GeometryLookup(preparedGeometry)));
          }
        }
      return new PayloadTessellation(data, payloadTessellationPartList);
    }
  }
}
