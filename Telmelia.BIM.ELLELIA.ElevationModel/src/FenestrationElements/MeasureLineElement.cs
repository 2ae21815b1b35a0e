/*
 * Describes a dimension line between two location snapshots, seen from one SectionPerspective,
 * with the sizes of its arrows, text and markers. No value is validated, so zero or negative sizes
 * pass straight through.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class MeasureLineElement : FenestrationElement
{
    #region Constructors

    public MeasureLineElement(
        FenestrationElementOrigin origin,
        MeasureLineType measureLineType,
        SectionPerspective measureLinePerspective,
        LocationSnapshot startLocation,
        LocationSnapshot endLocation,
        float arrowWidth,
        float arrowHeight,
        float textSize,
        float textOffset,
        float markerTop,
        float markerBottom) : base(origin)
    {
        MeasureLineType = measureLineType;
        MeasureLinePerspective = measureLinePerspective;
        StartLocation = startLocation;
        EndLocation = endLocation;
        ArrowWidth = arrowWidth;
        ArrowHeight = arrowHeight;
        TextSize = textSize;
        TextOffset = textOffset;
        MarkerTop = markerTop;
        MarkerBottom = markerBottom;
    }

    #endregion

    #region Properties

    public MeasureLineType MeasureLineType { get; }
    public SectionPerspective MeasureLinePerspective { get; }
    public LocationSnapshot StartLocation { get; }
    public LocationSnapshot EndLocation { get; }
    public float ArrowWidth { get; }
    public float ArrowHeight { get; }
    public float TextSize { get; }
    public float TextOffset { get; }
    public float MarkerTop { get; }
    public float MarkerBottom { get; }

    /// <summary>
    /// Points from EndLocation toward StartLocation, the reverse of ProfileElement.Direction: start
    /// (0, 0) and end (0, 2000) give (0, -1). Equal locations give NaN components, since
    /// normalizing a zero vector divides by a zero length.
    /// </summary>
    public Vector2 Direction => Vector2.Normalize(StartLocation.Absolute - EndLocation.Absolute);

    #endregion
}
