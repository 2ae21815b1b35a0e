/*
 * Checks doubles for being finite, optionally within a range.
 */
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
public static class DoubleHelper
{
    public static bool IsValid(double value)
    {
        return !double.IsInfinity(value) && !double.IsNaN(value); 
    }

    /// <summary>
    /// Both bounds are inclusive; NaN and infinities always fail.
    /// </summary>
    public static bool IsInRange(double value, double min, double max)
    {
        return IsValid(value) && value >= min && value <= max;
    }
}
}
