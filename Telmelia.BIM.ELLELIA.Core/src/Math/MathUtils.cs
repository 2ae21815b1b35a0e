/*
 * Two numeric helpers: one rounds a non-negative value up to a given number of decimal places, and
 * one counts the set bits of a 64-bit integer.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Math
{
    /// <summary>
    /// https://www.energieleben.de/wissen/2016/09/06/sinkende-anzahl-an-vollbilanzierten-berechnungen.html
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Example: CeilingRound(0.11, 1) => 0.2
        /// </summary>
        public static double CeilingRound(double value, int decimals)
        {
            if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
            if (decimals < 0) throw new ArgumentOutOfRangeException(nameof(decimals));

            var exponent = System.Math.Pow(10, decimals);
            // Multiplying by 10^decimals moves the last kept digit into the units place, so that
            // Math.Ceiling rounds at that position; with decimals 0 this is a plain ceiling.
            return System.Math.Ceiling(value * exponent) / exponent;
        }

        public static int CountBits(long value)
        {
            var count = 0;
            while (value != 0)
            {
                // Each pass clears the lowest set bit, so the loop runs once per set bit. For
                // example, 12 (binary 1100) becomes 8 and then 0, giving a count of 2. A negative
                // value counts its two's-complement bits, so -1 gives 64.
                value &= value - 1;
                count++;
            }

            return count;
        }
    }
}
