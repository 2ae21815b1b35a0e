/*
 * Treats two surfaceable parts as one key exactly when their SurfaceIdentifier values match, or
 * when both are null, so dictionaries built with it ignore the parts' own Equals and GetHashCode.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Gdx.Construction {
    /// <summary>
    /// Compares two surface-parts
    /// </summary>
    public sealed class SurfaceablePartComparer : IEqualityComparer<ISurfaceablePart> {
        public bool Equals(ISurfaceablePart x, ISurfaceablePart y) {
            if (ReferenceEquals(x, y)) {
                return true;
            }
            if (ReferenceEquals(x, null)) {
                return false;
            }
            if (ReferenceEquals(y, null)) {
                return false;
            }
            return x.SurfaceIdentifier == y.SurfaceIdentifier;
        }

        public int GetHashCode(ISurfaceablePart obj) {
            return obj.SurfaceIdentifier.GetHashCode();
        }
    }
}
