/*
 * Turns a measure line into one dimension render element with a rounded length label and an arrow
 * marker at each end. A line is drawn only in the perspective it belongs to, and its endpoints are
 * passed through MirrorAlongYAxis for the interior view. Stroke width and colour are fixed at 1
 * and black.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer.Models;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class MeasureLineRenderFactory : RenderFactory<MeasureLineElement, FenestrationElement>
{
    private static float StrokeWidth => 1f;
    private static System.Drawing.Color Color => System.Drawing.Color.Black;

    protected override IEnumerable<RenderElement> CreateRenderElements(MeasureLineElement renderData, SectionPerspective perspective)
    {
        if (renderData == null)
            throw new ArgumentNullException(nameof(renderData));

        // A measure line for the other side yields nothing at all, so each line appears in exactly
        // one view.
        if (renderData.MeasureLinePerspective != perspective)
            yield break;

        Vector2 startPosition = renderData.StartLocation.Absolute;
        Vector2 endPosition = renderData.EndLocation.Absolute;

        if (perspective == SectionPerspective.Interior)
        {
            startPosition = GeometricalFunctions.MirrorAlongYAxis(startPosition);
            endPosition = GeometricalFunctions.MirrorAlongYAxis(endPosition);
        }

        // The label is the endpoint distance rounded to a whole number; for example, (0,0) to
        // (1234.6,0) gives "1235". Invariant culture keeps the digits free of locale formatting.
        string text = Math.Round(Vector2.Distance(startPosition, endPosition)).ToString(CultureInfo.InvariantCulture);

        Vector2 direction = Vector2.Normalize(endPosition - startPosition);
        // Each arrow direction points from its own endpoint toward the other end, so both
        // arrowheads open inward along the line.
        ArrowElement startMarker = CreateMarkerArrow(startPosition, Vector2.Normalize(endPosition - startPosition));
        ArrowElement endMarker = CreateMarkerArrow(endPosition, Vector2.Normalize(startPosition - endPosition));

        MeasureRenderElement renderElement = new MeasureRenderElement(DepthSpan.MeasurementDepthSpan, startPosition, startMarker, endPosition, endMarker, text, renderData.TextSize, renderData.TextOffset, StrokeWidth, Color);
        renderElement.LinkedData.AddRange(renderData.Origin.AffectedData);
        yield return renderElement;

        #region Helper
        
        // Local helper that captures renderData and the shared direction. As a result, both
        // markers use the same perpendicular and their crossbars line up.
        ArrowElement CreateMarkerArrow(Vector2 arrowLocation, Vector2 arrowDirection)
        {
            Vector2 perpendicularDirection = new Vector2(direction.Y, -direction.X);

            // The triangle's apex sits on the endpoint itself, and its base lies ArrowHeight along
            // the line. With location (0,0), direction (1,0), ArrowHeight 10 and ArrowWidth 4, the
            // base corners are (10,2) and (10,-2).
            Vector2 arrowTipLocation = arrowLocation + (arrowDirection * renderData.ArrowHeight);

            float halfWidth = renderData.ArrowWidth / 2f;
            Vector2 arrowLeftTipLocation = arrowTipLocation - (perpendicularDirection * halfWidth);
            Vector2 arrowRightTipLocation = arrowTipLocation + (perpendicularDirection * halfWidth);

            // The crossbar runs across the line through the endpoint and reaches MarkerBottom
            // along the perpendicular on one side and MarkerTop on the other. These lengths may
            // differ.
            Vector2 bottomMakerEnd = arrowLocation + (perpendicularDirection * renderData.MarkerBottom);
            Vector2 topMarkerEnd = arrowLocation - (perpendicularDirection * renderData.MarkerTop);

            // Repeating the endpoint as the last vertex closes the triangle outline.
            List<Vector2> startMarkerArrowTip = new List<Vector2>
            {
                arrowLocation,
                arrowRightTipLocation,
                arrowLeftTipLocation,
                arrowLocation
            };

            return new ArrowElement(new List<Vector2>() { bottomMakerEnd, topMarkerEnd }, startMarkerArrowTip, StrokeWidth, Color);
        }

        #endregion
    }
}
