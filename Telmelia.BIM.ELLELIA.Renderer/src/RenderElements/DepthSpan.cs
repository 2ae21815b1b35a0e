/*
 * Pairs two depth values, one per section perspective, and GetDepth returns the value that matches
 * an Interior or Exterior perspective; DepthSpanComparer orders spans by that value. The
 * predefined spans sit at growing distance from zero, from symbols at ±110000 to debug at ±200000.
 * In each of them Interior is negative and Exterior positive, except ProfileDistanceDepthSpan,
 * whose signs are swapped.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements;

public sealed class DepthSpan
{
    private const float SymbolDepthSpanValue = 110000f;
    private const float RestrictionDepthSpanValue = 120000f;
    private const float MeasurementDepthSpanValue = 130000f;
    private const float SectionNumberDepthSpanValue = 140000f;
    private const float SectionLineDepthSpanValue = 150000f;
    private const float ProfileDistanceDepthSpanValue = 160000f;
    private const float DebugDepthSpanValue = 200000f;

    public static readonly DepthSpan Zero = new(0.0f, 0.0f);

    public static readonly DepthSpan SymbolDepthSpan = new(-100000.0f - 10000.0f, 100000.0f + 10000.0f);

    public static readonly DepthSpan RestrictionDepthSpan = new(-100000.0f - 20000.0f, 100000.0f + 20000.0f);

    public static readonly DepthSpan MeasurementDepthSpan = new(-100000.0f - 30000.0f, 100000.0f + 30000.0f);

    public static readonly DepthSpan SectionNumberDepthSpan = new(-100000.0f - 40000.0f, 100000.0f + 40000.0f);

    public static readonly DepthSpan SectionLineDepthSpan = new(-100000.0f - 50000.0f, 100000.0f + 50000.0f);

    /// <summary>
    /// With Interior at +160000 and Exterior at -160000, this span sorts ahead of every other
    /// predefined span, Zero included, under both perspectives. The Interior comparer sorts
    /// descending, so +160000 comes first, and the Exterior comparer sorts ascending, so -160000
    /// comes first.
    /// </summary>
    public static readonly DepthSpan ProfileDistanceDepthSpan = new(100000.0f + 60000.0f, -100000.0f - 60000.0f);

    public static readonly DepthSpan DebugDepthSpan = new(-100000.0f - 100000.0f, 100000.0f + 100000.0f);

    public float Interior { get; }
    public float Exterior { get; }

    public DepthSpan(float depthInterior, float depthExterior)
    {
        this.Interior = depthInterior;
        this.Exterior = depthExterior;
    }

    /// <summary>
    /// Any value other than Exterior or Interior throws ArgumentOutOfRangeException.
    /// </summary>
    public float GetDepth(SectionPerspective perspective)
    {
        return perspective switch
        {
            SectionPerspective.Exterior => Exterior,
            SectionPerspective.Interior => Interior,
            _ => throw new System.ArgumentOutOfRangeException(nameof(perspective), perspective, null)
        };
    }
}
