using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Extensions;

/// <summary>
/// Provides extension methods for ranges.
/// </summary>
public static class RangeExtension
{
    /// <summary>
    /// Calculates the width of the specified range.
    /// </summary>
    /// <param name="range">The range instance.</param>
    /// <returns>
    /// The width as Single.
    /// </returns>
    public static float Width(this Range<float> range)
    {
        // Returns a negative value when Minimum exceeds Maximum; no check orders the bounds.
        // Example: Minimum 2.5, Maximum 10 gives 7.5.
        return range.Maximum - range.Minimum;
    }
}
