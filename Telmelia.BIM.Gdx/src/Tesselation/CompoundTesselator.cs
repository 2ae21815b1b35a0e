/*
 * Combines several tesselators into one that hands each node to the first part that claims it.
 * Supports is true if any part accepts the node. Tesselate asks the parts in list order and uses
 * only the first match. It returns null when no part supports the node. Enumerating the compound
 * yields its parts. The default set holds profile, glass pane and hardware parts, and the hardware
 * part is built from a lookup of wavefront geometry keyed by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Tesselation {
  public sealed class CompoundTesselator : ITesselator, IEnumerable<ITesselator> {
    private readonly IReadOnlyList<ITesselator> _tesselators;

    public CompoundTesselator(IReadOnlyList<ITesselator> tesselators) {
      _tesselators = tesselators ?? throw new ArgumentNullException(nameof(tesselators));
    }

    public bool Supports(NodePayload node) => _tesselators.Any((ITesselator part) => part.Supports(node));

    public PayloadTessellation Tesselate(NodePayload node, LogiKalSimplificationLevel level) {
      // Order matters here: if two parts support the same node, the earlier one wins.
      var tesselator = _tesselators.FirstOrDefault(part => part.Supports(node));
      return tesselator == null ? null : tesselator.Tesselate(node, level);
    }

    public IEnumerator<ITesselator> GetEnumerator() => _tesselators.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => _tesselators.GetEnumerator();

    public static CompoundTesselator CreateDefaultTesselator(IReadOnlyDictionary<string, IReadOnlyList<Core.Geometry.GeometryLookup>> wavefrontElements) {
      if (wavefrontElements == null)
        throw new ArgumentNullException(nameof(wavefrontElements));
      return new CompoundTesselator(new ITesselator[3] {
        new ProfileTesselatorPart(),
        new GlassPaneTesselatorPart(),
        new HardwareTesselatorPart(wavefrontElements)
      });
    }
  }
}
