namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Lets geometric types be compared with a tolerance instead of exact floating-point equality.
    /// </summary>
    public interface IEpsilonEquatable<in T>
    {
        /// <summary>
        /// Returns true if this instance is equal to another within a given epsilon range.
        /// </summary>
        /// <param name="other">The other instance</param>
        /// <param name="epsilon">The epsilon value</param>
        bool AlmostEqual(T other, double epsilon);
    }
}
