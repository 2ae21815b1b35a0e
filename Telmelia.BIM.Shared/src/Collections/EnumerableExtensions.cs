/*
 * Sequence helpers for finding a single distinct value, counting occurrences, intersecting many
 * sequences, disposing elements and wrapping arguments. Each overload without a comparer passes
 * EqualityComparer<T>.Default to the overload that takes one. Every method with a collection
 * parameter throws ArgumentNullException when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Shared.Collections
{
    public static class EnumerableExtensions
    {
        public static T UniqueOrDefault<T>(this IEnumerable<T> collection)
        {
            if (collection == null) {
                throw new ArgumentNullException("collection");
            }

            return UniqueOrDefault(collection, EqualityComparer<T>.Default);
        }

        /// <summary>
        /// Returns the first element only if every later element equals it under the comparer,
        /// otherwise default(T). For int, {3,3,3} gives 3 and {3,4} gives 0. An empty sequence also
        /// gives default(T), so a caller cannot tell it apart from a mixed one.
        /// </summary>
        public static T UniqueOrDefault<T>(this IEnumerable<T> collection, IEqualityComparer<T> comparer)
        {
            if (collection == null) {
                throw new ArgumentNullException("collection");
            }
            if (comparer == null) {
                throw new ArgumentNullException("comparer");
            }

            var result = default(T);
            var initialized = false;

            foreach (var item in collection)
            {
                if (!initialized)
                {
                    result = item;
                    initialized = true;
                }
                else if (!comparer.Equals(result, item))
                {
                    // Returns at the first mismatch, so the rest of the sequence is never
                    // enumerated.
                    return default(T);
                }
            }

            return result;
        }

        public static Dictionary<T, int> CountDuplicates<T>(this IEnumerable<T> collection)
        {
            return CountDuplicates(collection, EqualityComparer<T>.Default);
        }

        /// <summary>
        /// Maps each distinct element to how often it occurs, so {a,b,a} gives a→2 and b→1. A null
        /// element throws, because a Dictionary rejects null keys.
        /// </summary>
        public static Dictionary<T, int> CountDuplicates<T>(this IEnumerable<T> collection, IEqualityComparer<T> comparer)
        {
            if (collection == null) {
                throw new ArgumentNullException("collection");
            }
            if (comparer == null) {
                throw new ArgumentNullException("comparer");
            }

            // The dictionary uses the same comparer, so elements that are equal under it share one
            // count.
            var dictionary = new Dictionary<T, int>(comparer);

            foreach (var item in collection)
            {
                int count;
                dictionary[item] = dictionary.TryGetValue(item, out count) ? count + 1 : 1;
            }

            return dictionary;
        }

        public static List<T> IntersectMany<T>(this IEnumerable<IEnumerable<T>> collection)
        {
            return IntersectMany(collection, EqualityComparer<T>.Default);
        }

        /// <summary>
        /// Returns the distinct elements found in every inner sequence, in the order of the first
        /// one. For {1,2,2,3}, {2,3,4}, {3,2}, the first gives [1,2,3], then [2,3], and the result
        /// stays [2,3].
        /// </summary>
        public static List<T> IntersectMany<T>(this IEnumerable<IEnumerable<T>> collection, IEqualityComparer<T> comparer)
        {
            if (collection == null) {
                throw new ArgumentNullException("collection");
            }
            if (comparer == null) {
                throw new ArgumentNullException("comparer");
            }

            List<T> result = null;
            foreach (var item in collection)
            {
                // Each inner sequence is deduplicated first, so even a single inner sequence comes
                // back without repeats.
                var enumerable = item.Distinct(comparer).ToList();
                if (result == null) {
                    result = enumerable;
                } else {
                    result = result.Intersect(enumerable, comparer).ToList();
                }
            }
            // result is still null only when the outer sequence was empty.
            return result ?? new List<T>();
        }

        /// <summary>
        /// Disposes elements in order. A Dispose that throws stops the loop, so the elements after
        /// it are not disposed.
        /// </summary>
        public static void DisposeAll<T>(this IEnumerable<T> collection) where T : IDisposable
        {
            if (collection == null) {
                throw new ArgumentNullException("collection");
            }

            foreach (var item in collection) {
                item.Dispose();
            }
        }

        /// <summary>
        /// A plain static method, not an extension. Because it is an iterator, nothing runs until
        /// the sequence is enumerated, and a null array gives an empty sequence instead of
        /// throwing.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(params T[] items)
        {
            if (items == null) {
                yield break;
            }

            foreach (var item in items) {
                yield return item;
            }
        }
    }
}
