namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    /// <summary>
    /// Determines the orientation of the sanitized contour.
    /// </summary>
    internal enum ContourOrientation
    {
        /// <summary>
        /// Leaves the contour unchanged
        /// </summary>
        Original = 0,
        /// <summary>
        /// Orientates the contour in a clockwise direction
        /// </summary>
        Clockwise = 1,
        /// <summary>
        /// Orientates the contour in a counter clockwise direction
        /// </summary>
        CounterClockwise = 2
    }
}
