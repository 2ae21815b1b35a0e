/*
 * Detects repeated items and finds the element with the smallest key in a sequence. HasDuplicates
 * and GetDuplicates both feed items into a HashSet built with the given equality comparer, and a
 * failed Add marks a repeat. The overloads without a comparer delegate with
 * EqualityComparer<T>.Default, and MinimumBy without a comparer delegates with
 * Comparer<TKey>.Default. The public methods check their arguments right away, while GetDuplicates
 * hands the actual enumeration to a separate lazy iterator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.Core.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns true at the first item that equals one seen earlier under the comparer. Any
        /// stops there, so the rest of the source is never enumerated. An empty source gives false.
        /// </summary>
        public static bool HasDuplicates<T>(this IEnumerable<T> source, IEqualityComparer<T> equalityComparer)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (equalityComparer == null)
            {
                throw new ArgumentNullException(nameof(equalityComparer));
            }

            // HashSet.Add returns false for an item already present, and that is the repeat
            // signal. Example: {1, 2, 1} gives Add(1) true, Add(2) true, Add(1) false, so the
            // result is true.
            var hashSet = new HashSet<T>(equalityComparer);
            return source.Any(item => !hashSet.Add(item));
        }

        public static bool HasDuplicates<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return source.HasDuplicates(EqualityComparer<T>.Default);
        }

        /// <summary>
        /// The checks sit outside the iterator so that null arguments throw at the call instead of
        /// at the first MoveNext.
        /// </summary>
        public static IEnumerable<T> GetDuplicates<T>(this IEnumerable<T> source, IEqualityComparer<T> equalityComparer)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (equalityComparer == null)
            {
                throw new ArgumentNullException(nameof(equalityComparer));
            }
            
            return GetDuplicatesIterator(source, equalityComparer);
        }

        /// <summary>
        /// Yields every occurrence after the first of an equal item, so an item that appears three
        /// times is yielded twice. Example: {a, b, a, a} yields a, a. Each enumeration builds a
        /// fresh set and reads the source again.
        /// </summary>
        private static IEnumerable<T> GetDuplicatesIterator<T>(IEnumerable<T> source, IEqualityComparer<T> equalityComparer)
        {
            var hashSet = new HashSet<T>(equalityComparer);
            foreach (var item in source)
            {
                if (!hashSet.Add(item))
                {
                    yield return item;
                }
            }
        }

        public static IEnumerable<T> GetDuplicates<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return source.GetDuplicates(EqualityComparer<T>.Default);
        }

        public static TSource MinimumBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }
            
            return source.MinimumBy(selector, Comparer<TKey>.Default);
        }
        
        /// <summary>
        /// Walks the sequence once. The first element becomes the running minimum, and the selector
        /// runs once per element. An empty source throws InvalidOperationException instead of
        /// returning a default.
        /// </summary>
        public static TSource MinimumBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }
            
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence was empty");
                }

                var min = enumerator.Current;
                var minKey = selector(min);

                while (enumerator.MoveNext())
                {
                    var candidate = enumerator.Current;
                    var candidateProjected = selector(candidate);

                    // A later element replaces the minimum only when its key is strictly smaller,
                    // so on ties the earliest element wins. Example: keys 3, 1, 1 return the
                    // second element.
                    if (comparer.Compare(candidateProjected, minKey) >= 0)
                    {
                        continue;
                    }
                    min = candidate;
                    minKey = candidateProjected;
                }

                return min;
            }
        }
    }
}
