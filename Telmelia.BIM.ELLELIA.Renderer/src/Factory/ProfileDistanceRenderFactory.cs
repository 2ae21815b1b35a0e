/*
 * Creates one render element for a profile distance. It uses a colour derived from the material
 * for the current perspective, contours mirrored for the interior view, and a depth span built
 * from layer overrides or from the shared ProfileDistanceDepthSpan defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class ProfileDistanceRenderFactory : RenderFactory<ProfileDistanceElement, FenestrationElement>
{
    protected override IEnumerable<RenderElement> CreateRenderElements(ProfileDistanceElement renderData, SectionPerspective perspective)
    {
        if (renderData == null)
            throw new ArgumentNullException(nameof(renderData));

        System.Drawing.Color color = ConvertToColor(renderData.MaterialData, perspective);
        // For the interior view, each contour is mirrored separately into a new list. For the
        // exterior view, the original contour list is passed through as it is.
        IReadOnlyList<IReadOnlyList<Vector2>> contours = perspective == SectionPerspective.Interior
            ? renderData.Contours.Select(GeometricalFunctions.MirrorAlongYAxis).ToList()
            : renderData.Contours;

        // Each side falls back independently, so a single override keeps the default depth on the
        // other side.
        if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Interior, out float startDepth))
            startDepth =  DepthSpan.ProfileDistanceDepthSpan.Interior;

        if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Exterior, out float endDepth))
            endDepth = DepthSpan.ProfileDistanceDepthSpan.Exterior;

        ProfileDistanceRenderElement renderElement = new ProfileDistanceRenderElement(new DepthSpan(startDepth, endDepth), contours, color);
        renderElement.LinkedData.AddRange(renderData.Origin.AffectedData);
        yield return renderElement;
    }
}
