/*
 * Folds the hash codes of several values into one int, in argument order; a null counts as 0, and
 * a null array throws.
 */
using System;
using System.Runtime.CompilerServices;

namespace Telmelia.BIM.Shared.Algorithms
{
    public static class HashCodeHelper
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int Generate(params object[] input)
        {
            if (input == null) {
                throw new ArgumentNullException("input");
            }

            var prime = 63689;

            var hashCode = 0;
            foreach (var obj in input) {
                // For two items a and b this gives a * (63689 * 378551) + b. Both factors wrap on
                // int overflow in an unchecked context.
                hashCode = hashCode * prime + (obj != null ? obj.GetHashCode() : 0);
                prime *= 378551;
            }

            return hashCode;
        }
    }
}
