namespace System
{
    /// <summary>
    /// The member of .NET's MathF that this assembly calls and .NET Framework 4.8 lacks.
    /// </summary>
    internal static class MathF
    {
        public const float PI = (float)Math.PI;
    }
}
