/*
 * Builds the single render element for a glass or panel filling in one section perspective. For
 * the interior perspective the contour is passed through GeometricalFunctions.MirrorAlongYAxis.
 * The depth span comes from per-side layer overrides, or otherwise from the layer's depth axis and
 * the filling's total thickness. The element is linked to the origin's affected data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class FillingRenderFactory : RenderFactory<FillingElement, FenestrationElement>
{
    protected override IEnumerable<RenderElement> CreateRenderElements(FillingElement renderData, SectionPerspective perspective)
    {
        // This is an iterator method, so the null check runs only when the result is first
        // enumerated, not when the method is called.
        if (renderData == null)
            throw new ArgumentNullException(nameof(renderData));

        bool invertVerticalAxis = perspective == SectionPerspective.Interior;
        List<Vector2> polygon = renderData.FillingContour
            .Select(point => invertVerticalAxis ? GeometricalFunctions.MirrorAlongYAxis(point) : point)
            .ToList();

        int thickness = renderData.Filling.TotalThickness;

        // Each side falls back on its own, so one override can be mixed with one default; for
        // example, DepthAxis 20 and thickness 24 with no overrides give a span of 20 to 44.
        if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Interior, out float startDepth))
            startDepth = renderData.LayerData.DepthAxis;

        if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Exterior, out float endDepth))
            endDepth = renderData.LayerData.DepthAxis + thickness;

        DepthSpan depthSpan = new DepthSpan(startDepth, endDepth);

        // Glass uses a fixed default colour, while a panel's colour depends on its material and
        // the perspective. Any other filling subtype throws during enumeration.
        var materialColor = renderData switch
        {
            GlassFillingElement => ColorDefaults.ColorMaterialGlass,
            PanelFillingElement panelFillingElement => ConvertToColor(panelFillingElement.MaterialData, perspective),
            _ => throw new ArgumentOutOfRangeException(nameof(renderData), renderData, null)
        };

        var renderElement = new FillingRenderElement(depthSpan, polygon, materialColor);
        // Linking the origin's affected data ties the drawn filling back to the model items it
        // represents.
        renderElement.LinkedData.AddRange(renderData.Origin.AffectedData);
        yield return renderElement;
    }
}
