/*
 * Compares 2D and 3D vectors component by component within a tolerance fixed at construction. With
 * epsilon 0.01, (1, 2) equals (1.005, 2) but not (1.02, 2).
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.Shared.Math
{
    /// <summary>
    /// The <see cref="IEqualityComparer{T}"/> that can discover whether two vectors are equal.
    /// The custom GetHashCode implementation always returns
    /// 0.
    /// </summary>
    public sealed class VectorEqualityComparer : IEqualityComparer<Vector2>, IEqualityComparer<Vector3>
    {
        private readonly float _customEpsilon;

        public VectorEqualityComparer(float customEpsilon = 1e-07f)
        {
            // The per-component test is a strict less-than, so a zero or negative tolerance would
            // match no pair and is rejected.
            if (customEpsilon <= 0f) throw new ArgumentOutOfRangeException(nameof(customEpsilon));

            _customEpsilon = customEpsilon;
        }

        public bool Equals(Vector2 x, Vector2 y)
        {
            return x.AlmostEqual(y, _customEpsilon);
        }

        /// <summary>
        /// Both overloads return one constant hash, so hashed collections fall back to Equals for
        /// every comparison.
        /// </summary>
        public int GetHashCode(Vector2 obj)
        {
            return 0;
        }

        public bool Equals(Vector3 x, Vector3 y)
        {
            return x.AlmostEqual(y, _customEpsilon);
        }

        public int GetHashCode(Vector3 obj)
        {
            return 0;
        }
    }
}
