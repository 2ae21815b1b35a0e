/*
 * Stores how an elevation sits in its wall: the thicknesses, rebate, top and bottom connections,
 * and inside and outside distances on each side. Every value is settable and starts at zero or at
 * the first enum value. IsCavityWall decides from the two layer thicknesses.
 */
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.Revit.Core.ElevationModels.WallConnection;

public sealed class WallSection
{
    /// <summary>
    /// The defaults describe a wall with no thickness and wall connections at top and bottom, so a
    /// new instance isn't a cavity wall.
    /// </summary>
    public double TotalThickness { get; set; } = 0.0;

    public double ThicknessInnerWall { get; set; } = 0.0;

    public double ThicknessOuterWall { get; set; } = 0.0;

    public double RebateDistance { get; set; } = 0.0;

    public RebateConnection RebateConnection { get; set; } = RebateConnection.Inside;

    public double TopConnectionDistance { get; set; } = 0.0;

    public TopConnection TopConnection { get; set; } = TopConnection.Wall;

    public double BottomConnectionDistance { get; set; } = 0.0;

    public BottomConnection BottomConnection { get; set; } = BottomConnection.Wall;

    public double DistanceInsideLeft { get; set; } = 0.0;

    public double DistanceInsideRight { get; set; } = 0.0;

    public double DistanceOutsideLeft { get; set; } = 0.0;

    public double DistanceOutsideRight { get; set; } = 0.0;

    public double DistanceInsideTop { get; set; } = 0.0;

    public double DistanceInsideBottom { get; set; } = 0.0;

    public double DistanceOutsideTop { get; set; } = 0.0;

    public double DistanceOutsideBottom { get; set; } = 0.0;

    /// <summary>
    /// True only when both the inner and outer thickness fail AlmostEqual to zero within 0.0000001.
    /// For example, inner 0.115 and outer 0.09 give true, while inner 0.115 and outer 0.0 give
    /// false.
    /// </summary>
    public bool IsCavityWall() => !ThicknessInnerWall.AlmostEqual(0.0, 0.0000001) && !ThicknessOuterWall.AlmostEqual(0.0, 0.0000001);
}
