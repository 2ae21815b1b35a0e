using Telmelia.BIM.Gdx.Graph.Core;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction {
    /// <summary>
    /// Result of <see cref="SurfaceResolver"/>.
    /// </summary>
    public sealed class SurfacesResolved {
        /// <summary>
        /// Maps combination of tree node and surface-able part to to surface color.
        /// </summary>
        /// <remarks>
        /// Second-level map may contains values <c>null</c>, but it still means that a suitable value is present
        /// in first-level map.
        /// </remarks>
        public IReadOnlyDictionary<NodePayload, IReadOnlyDictionary<ISurfaceablePart, SurfaceResolved>> Items { get; }

        public SurfacesResolved(IReadOnlyDictionary<NodePayload, IReadOnlyDictionary<ISurfaceablePart, SurfaceResolved>> items) {
            // The inner maps may hold entries whose SurfaceResolved carries a null colour.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        /// <summary>
        /// Returns color <see cref="SurfaceColor"/> of given (tree) node and (surfaceable) part.
        /// </summary>
        /// <param name="nodePayload">Tree node.</param>
        /// <param name="surfaceablePart">Surface-able part.</param>
        /// <returns>Surface color or <c>null</c> if no mapping exists or the value is <c>null</c>.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="nodePayload"/> or <paramref name="surfaceablePart"/> is <c>null</c>.</exception>
        public SurfaceResolved GetSurfaceColor(NodePayload nodePayload, ISurfaceablePart surfaceablePart) {
            // Both arguments are required even though a missing entry just returns null.
            if(nodePayload == null) {
                throw new ArgumentNullException(nameof(nodePayload));
            }
            if(surfaceablePart == null) {
                throw new ArgumentNullException(nameof(surfaceablePart));
            }
            // Null means either no entry for the payload or no entry for the part; the two cases
            // are not distinguished.
            return Items.TryGetValue(nodePayload, out var surfaceablePartMap) && surfaceablePartMap.TryGetValue(surfaceablePart, out var surfaceResolved) ? surfaceResolved : null;
        }
    }
}
