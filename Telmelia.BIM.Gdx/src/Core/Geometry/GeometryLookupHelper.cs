using System;
using System.Collections.Generic;

using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Core.Geometry
{
    /// <summary>
    /// Offers some helper methods, reducing code when handling geometry member arrays.
    /// </summary>
    public static class GeometryLookupHelper
    {
        /// <summary>
        /// These are shared zero-length instances. Every empty result returns the same array, which
        /// has no elements that could be changed.
        /// </summary>
        public static readonly Point3D[] EmptyVertexArray = Array.Empty<Point3D>();
        public static readonly TriangleLookup[] EmptyTriangleArray = Array.Empty<TriangleLookup>();
        public static readonly LineLookup[] EmptyLineArray = Array.Empty<LineLookup>();
        public static readonly Uv[] EmptyUvArray = Array.Empty<Uv>();

        /// <summary>
        /// Clones an existing member array, saving memory if empty.
        /// </summary>
        /// <typeparam name="T">The type of member.</typeparam>
        /// <param name="original">The array to clone.</param>
        /// <param name="empty">The empty instance if cloning results in an empty array.</param>
        /// <returns>A clone of the given array.</returns>
        public static T[] CloneMemberArray<T>(T[] original, T[] empty)
        {
            // The clone is shallow, so reference-type elements are shared with the original. An
            // empty original returns the shared empty array, and a null original throws.
            return original.Length == 0 ? empty : (T[])original.Clone();
        }

        /// <summary>
        /// Creates a new member array if required, saving memory if empty.
        /// </summary>
        /// <typeparam name="T">The type of member.</typeparam>
        /// <param name="size">The size of the new array.</param>
        /// <param name="empty">The empty instance if size is zero.</param>
        /// <returns>A new array.</returns>
        public static T[] CreateMemberArray<T>(int size, T[] empty)
        {
            // A negative size is rejected before any allocation.
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(size), "Cannot be negative.");
            }

            // Size zero returns the shared empty array. For example, size 3 gives a new array of
            // length 3.
            return size <= 0 ? empty : new T[size];
        }

        /// <summary>
        /// <para>Copies an <see cref="ICollection{T}"/> as a member array.</para>
        /// </summary>
        /// <typeparam name="T">The type of member.</typeparam>
        public static T[] CopyAsMemberArray<T>(ICollection<T> original, T[] empty)
        {
            // Null and empty collections both map to the shared empty array.
            if (original == null || original.Count <= 0)
            {
                return empty;
            }

            // The array is sized from Count, so the collection must not change between Count and
            // CopyTo.
            var result = new T[original.Count];
            original.CopyTo(result, 0);
            return result;
        }
    }
}
