using System.Numerics;

namespace Telmelia.BIM.Shared.Math
{
    /// <summary>
    /// Extension methods for vector math.
    /// </summary>
    public static class VectorExtensions
    {
        /// <summary>
        /// Checks whether two vectors are almost identical.
        /// </summary>
        /// <param name="vectorA">The first vector.</param>
        /// <param name="vectorB">The second vector.</param>
        /// <param name="customEpsilon">The custom epsilon to use instead of the default epsilon.</param>
        /// <returns>True, if the vectors are almost identical, false otherwise.</returns>
        public static bool AlmostEqual(this Vector2 vectorA, Vector2 vectorB, float customEpsilon = 1e-07f)
        {
            // Each component is checked separately with an absolute tolerance. This is not a test
            // of Euclidean distance.
            return vectorA.X.AlmostEqual(vectorB.X, customEpsilon) && vectorA.Y.AlmostEqual(vectorB.Y, customEpsilon);
        }

        /// <summary>
        /// Checks whether two vectors are almost identical.
        /// </summary>
        /// <param name="vectorA">The first vector.</param>
        /// <param name="vectorB">The second vector.</param>
        /// <param name="customEpsilon">The custom epsilon to use instead of the default epsilon.</param>
        /// <returns>True, if the vectors are almost identical, false otherwise.</returns>
        public static bool AlmostEqual(this Vector3 vectorA, Vector3 vectorB, float customEpsilon = 1e-07f)
        {
            return vectorA.X.AlmostEqual(vectorB.X, customEpsilon) && vectorA.Y.AlmostEqual(vectorB.Y, customEpsilon) && vectorA.Z.AlmostEqual(vectorB.Z, customEpsilon);
        }
    }
}
