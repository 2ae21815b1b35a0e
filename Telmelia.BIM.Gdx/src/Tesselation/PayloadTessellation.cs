/*
 * Holds the tessellated result for one node payload as a list of parts, each pairing a surfaceable
 * part with its geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Gdx.Construction;

namespace Telmelia.BIM.Gdx.Tesselation {
  public sealed class PayloadTessellation {
    public NodePayload Payload { get; }

    public IReadOnlyList<PayloadTessellationPart> Parts { get; }

    public bool IsEmpty {
      get {
        return Parts.Count == 0 || Parts.All((PayloadTessellationPart part) => part.Geometry.IsEmpty);
      }
    }

    public PayloadTessellation(NodePayload payload, IReadOnlyList<PayloadTessellationPart> parts) {
      Payload = payload ?? throw new ArgumentNullException(nameof(payload));
      // The parts list is stored by reference as given; both arguments are required.
      Parts = parts ?? throw new ArgumentNullException(nameof(parts));
    }
  }
}
