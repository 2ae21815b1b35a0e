/*
 * Maps each of ten named line patterns to a fixed array of float values, one switch case per
 * pattern. Every call allocates a new array, so a caller may change the result without affecting
 * later calls for the same pattern.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    /// <summary>
    /// A helper class that can convert a <see cref="LogiKalLinePattern"/> into a float dash array.
    /// </summary>
    public static class LogiKalLinePatternConverter
    {
        public static float[] GenerateByType(LogiKalLinePattern patternType)
        {
            switch (patternType)
            {
                case LogiKalLinePattern.Pattern1:
                    return new[] { 5.5f, 6.5f, 12f, 33f };
                case LogiKalLinePattern.Pattern2:
                    return new[] { 5f, 8f };
                case LogiKalLinePattern.Pattern3:
                    return new[] { 16f, 32f };
                case LogiKalLinePattern.Pattern4:
                    return new[] { 0f, 2f };
                case LogiKalLinePattern.Pattern5:
                    return new[] { 5.5f, 6.5f, 12.5f, 13.5f, 19f, 34f };
                case LogiKalLinePattern.Pattern6:
                    return new[] { 8f, 32f };
                case LogiKalLinePattern.Pattern7:
                    return new[] { 1.5f, 2.5f, 5f };
                case LogiKalLinePattern.Pattern8:
                    return new[] { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f, 7f };
                case LogiKalLinePattern.Pattern9:
                    return new[] { 3.5f, 4.5f, 5f };
                case LogiKalLinePattern.Pattern10:
                    return new[] { 0.5f, 1.5f, 3.5f, 4.5f, 6f };
                // Any other value, including a number cast to the enum that names no member,
                // returns null, so callers must check the result before reading it.
                default:
                    return null;
            }
        }
    }
}
