/*
 * Returns the span of a float range, Maximum minus Minimum; the result is negative if Maximum is
 * below Minimum.
 */
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.Core.Math
{
    public static class RangeExtension
    {
        public static float Width(this Range<float> range)
        {
            return range.Maximum - range.Minimum;
        }
    }
}
