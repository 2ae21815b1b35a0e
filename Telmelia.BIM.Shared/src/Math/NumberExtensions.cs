using System;

namespace Telmelia.BIM.Shared.Math
{
    /// <summary>
    /// Numeric float and double extensions.
    /// </summary>
    public static class NumberExtensions
    {
        /// <summary>
        /// Compares this value against another to see whether they're almost
        /// equal.
        /// See also: https://code.google.com/p/floatingpoint-issues/wiki/FAQ#My_numbers_are_almost_the_same,_how_do_I_check_for_equality?
        /// </summary>
        /// <param name="value">This value.</param>
        /// <param name="other">Value to compare to.</param>
        /// <param name="epsilon">Comparison epsilon.</param>
        /// <returns>-1, if x is smaller than y. 0, if the numbers are almost the same. 1, if x is larger than y.</returns>
        public static int CompareWith(this double value, double other, double epsilon = 1e-15)
        {
            // The epsilon is absolute, not relative, so for large magnitudes it acts as exact
            // equality. NaN is never within epsilon and compares as -1.
            if (System.Math.Abs(value - other) < epsilon) return 0;
            return value > other ? 1 : -1;
        }

        /// <summary>
        /// Checks whether a number is almost zero.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="epsilon">The epsilon value.</param>
        /// <returns><c>true</c>, if the value is almost zero, <c>false</c> otherwise.</returns>
        public static bool AlmostZero(this double value, double epsilon = 1e-15)
        {
            return value.CompareWith(0.0, epsilon) == 0;
        }

        /// <summary>
        /// Checks whether two numbers are almost equal.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="other">The other value.</param>
        /// <param name="epsilon">The epsilon value.</param>
        /// <returns><c>true</c>, if the values are almost equal, <c>false</c> otherwise.</returns>
        public static bool AlmostEqual(this double value, double other, double epsilon = 1e-15)
        {
            return value.CompareWith(other, epsilon) == 0;
        }

        /// <summary>
        /// Compares this value against another to see whether they're almost
        /// equal.
        /// See also: https://code.google.com/p/floatingpoint-issues/wiki/FAQ#My_numbers_are_almost_the_same,_how_do_I_check_for_equality?
        /// </summary>
        /// <param name="value">This value.</param>
        /// <param name="other">Value to compare to.</param>
        /// <param name="epsilon">Comparison epsilon.</param>
        /// <returns>-1, if x is smaller than y. 0, if the numbers are almost the same. 1, if x is larger than y.</returns>
        public static int CompareWith(this float value, float other, float epsilon = 1e-07f)
        {
            // The float default of 1e-7 is below float precision for values above about 1, so
            // equality there is effectively exact.
            if (System.Math.Abs(value - other) < epsilon) return 0;
            return value > other ? 1 : -1;
        }

        /// <summary>
        /// Checks whether a number is almost zero.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="epsilon">The epsilon value.</param>
        /// <returns><c>true</c>, if the value is almost zero, <c>false</c> otherwise.</returns>
        public static bool AlmostZero(this float value, float epsilon = 1e-07f)
        {
            return value.CompareWith(0f, epsilon) == 0;
        }

        /// <summary>
        /// Checks whether two numbers are almost equal.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="other">The other value.</param>
        /// <param name="epsilon">The epsilon value.</param>
        /// <returns><c>true</c>, if the values are almost equal, <c>false</c> otherwise.</returns>
        public static bool AlmostEqual(this float value, float other, float epsilon = 1e-07f)
        {
            return value.CompareWith(other, epsilon) == 0;
        }
    }
}
