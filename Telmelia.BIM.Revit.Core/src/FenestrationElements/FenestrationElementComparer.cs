/*
 * Equality comparer that treats two fenestration elements as equal when their ElementId.Id values
 * match, whatever their other fields.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.FenestrationElements
{
    public sealed class FenestrationElementComparer<T> : IEqualityComparer<FenestrationElement<T>> where T : class
    {
        public bool Equals(FenestrationElement<T> x, FenestrationElement<T> y)
        {
            // Two null references count as equal through ReferenceEquals. A single null never
            // equals a non-null element.
            return ReferenceEquals(x, y) || x != null && y != null && x.ElementId.Id == y.ElementId.Id;
        }

        /// <summary>
        /// A constant hash stays consistent with Equals, since any two elements Equals calls the
        /// same always share a hash. Every element lands in the same bucket, so hashed lookups fall
        /// back to Equals.
        /// </summary>
        public int GetHashCode(FenestrationElement<T> obj)
        {
            return 0;
        }
    }
}
