using System.Collections.Generic;

namespace Telmelia.BIM.Shared.DataModel {
    /// <summary>
    /// Performs a comparison of an <see cref="IUniqueIdentifiable"/> based on the unique identifier.
    /// Could be used for equality checks of collections, especially <see cref="IEnumerable{T}"/> where T
    /// is an <see cref="IUniqueIdentifiable"/>.
    /// </summary>
    public sealed class UniqueIdentifiableComparer : IEqualityComparer<IUniqueIdentifiable> {
        /// <summary>
        /// Two nulls compare equal through ReferenceEquals; one null against a non-null is unequal.
        /// </summary>
        public bool Equals(IUniqueIdentifiable x, IUniqueIdentifiable y) {
            if(ReferenceEquals(x, y))
                return true;

            if(x is null)
                return false;

            if(y is null)
                return false;

            return x.UniqueIdentifier == y.UniqueIdentifier;
        }

        /// <summary>
        /// A null obj throws here, so null keys cannot be hashed with this comparer.
        /// </summary>
        public int GetHashCode(IUniqueIdentifiable obj) => obj.UniqueIdentifier.GetHashCode();
    }
}
