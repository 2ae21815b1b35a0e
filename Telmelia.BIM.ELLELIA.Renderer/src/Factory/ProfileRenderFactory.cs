/*
 * Builds the filled outline of a profile for each of its section contours. Each outline is a
 * rectangle between the two connection points, moved back by chops or notches, widened by the
 * contour's side offsets, clipped by the miter cut planes of both ends and mirrored for the
 * interior view. It then gets a depth span, a color and a texture, plus optional debug elements
 * for the cut planes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

public sealed class ProfileRenderFactory : RenderFactory<ProfileElement, FenestrationElement>
{
    /// <summary>
    /// Cut-plane debug elements are added only for contours of the matching perspective.
    /// </summary>
    private readonly bool _renderDebugCutPlanesExterior;
    private readonly bool _renderDebugCutPlanesInterior;

    public ProfileRenderFactory(bool renderDebugCutPlanesExterior, bool renderDebugCutPlanesInterior)
    {
    	_renderDebugCutPlanesExterior = renderDebugCutPlanesExterior;
    	_renderDebugCutPlanesInterior = renderDebugCutPlanesInterior;
    }

    protected override IEnumerable<RenderElement> CreateRenderElements(ProfileElement renderData, SectionPerspective perspective)
    {
    	if (renderData is null) throw new ArgumentNullException(nameof(renderData));

    	// Interior views are mirrored after clipping, and exterior coordinates stay as built.
    	bool invertVerticalAxis = perspective == SectionPerspective.Interior;
        foreach (var sectionContour in renderData.SectionGeometry.SectionContours.Select(sectionContour => sectionContour.Value))
        {
            foreach (var renderElement in CreateRenderElements(renderData, sectionContour, invertVerticalAxis))
            {
                yield return renderElement;
            }
        }
    }

    private IEnumerable<RenderElement> CreateRenderElements(ProfileElement renderData, ElevationModel.SectionGeometries.SectionContour sectionContour, bool invertVerticalAxis)
    {
    	if (renderData is null) throw new ArgumentNullException(nameof(renderData));
    	if (sectionContour is null) throw new ArgumentNullException(nameof(sectionContour));

    	var start = GetProfileConnectionLocation(renderData.StartConnection, sectionContour.SectionPerspective);
    	var end = GetProfileConnectionLocation(renderData.EndConnection, sectionContour.SectionPerspective);

    	// Rotating by -π/2 gives the perpendicular of the direction, e.g. (1, 0) becomes about (0,
    	// -1), and both side offsets are laid along it.
    	var sideRotation = Matrix3x2.CreateRotation(-MathF.PI / 2f);
    	var direction = Vector2.Transform(renderData.Direction, sideRotation);

    	var v1 = sectionContour.Side1 * direction;
    	var v2 = sectionContour.Side2 * direction;

    	var rectangle = new List<Vector2> { start + v2, start + v1, end + v1, end + v2 };

    	// Only miter cuts clip here, because chops and notches have already moved the end points.
    	// The list is reused for the debug output.
    	var cutPlanes = renderData.StartConnection.Machinings
    		.Concat(renderData.EndConnection.Machinings)
    		.OfType<MiterMachining>()
    		.Select(machining => machining.CutPlane)
    		.ToList();

    	var cutter = new PolygonCutter();
    	var clippedPolygons = cutter.CutPolygon(rectangle, cutPlanes);

    	var cutClippedPolygons = invertVerticalAxis ? GeometricalFunctions.MirrorAlongYAxis(clippedPolygons) : clippedPolygons;

    	// An Interior override sets the start depth and an Exterior one sets the end depth.
    	// Otherwise both come from the depth axis, e.g. DepthAxis 80 with MinZ 0 and MaxZ 70 gives
    	// 80 and 10.
    	if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Interior, out var startDepth))
    	{
    		startDepth = renderData.LayerData.DepthAxis - sectionContour.MinZ;
    	}

    	if (!renderData.LayerData.DepthSpanOverride.TryGetValue(SectionPerspective.Exterior, out var endDepth))
    	{
    		endDepth = renderData.LayerData.DepthAxis - sectionContour.MaxZ;
    	}

    	var depthSpan = new DepthSpan(startDepth, endDepth);

    	// Color and texture follow the contour's perspective, not the requested one.
    	var color = ConvertToColor(renderData.MaterialData, sectionContour.SectionPerspective);
    	var texture = ConvertToTexture(renderData.MaterialData, sectionContour.SectionPerspective);

    	// Create render object
    	var element = new ProfileRenderElement(depthSpan, cutClippedPolygons, color, texture, renderData.Direction);
    	element.LinkedData.AddRange(renderData.Origin.AffectedData);
    	yield return element;

    	var exteriorRenderFlag = _renderDebugCutPlanesExterior && sectionContour.SectionPerspective == SectionPerspective.Exterior;
    	var interiorRenderFlag = _renderDebugCutPlanesInterior && sectionContour.SectionPerspective == SectionPerspective.Interior;

    	if (exteriorRenderFlag || interiorRenderFlag)
    	{
    		// Debug elements use the unclipped rectangle with the same mirroring.
    		foreach (var renderElement in PolygonCutterRenderFactory.CreateRenderElements(renderData.Origin.AffectedData, cutPlanes, rectangle, invertVerticalAxis))
    		{
    			yield return renderElement;
    		}
    	}
    }

    private Vector2 GetProfileConnectionLocation(ElevationModel.ProfileConnections.ProfileConnection profileConnection, SectionPerspective sectionPerspective)
    {
    	// We need to use the largest cut distance for our merging.
    	// This prevents that rendering the shortest profile last results in the
    	// profiles being rendered too short.
    	float? chopDistance = null;

    	// Chops count in every perspective, but notches count only in the contour's own
    	// perspective.
    	foreach (var machining in profileConnection.Machinings)
    	{
    		switch (machining)
    		{
    			case ChopMachining chop when !chopDistance.HasValue || chop.ChopDistance > chopDistance:
    				// A chop that is greater than the largest distance found so far.
    				chopDistance = chop.ChopDistance;
    				break;

    			case NotchMachining notch when notch.SectionPerspective == sectionPerspective && (!chopDistance.HasValue || notch.NotchDistance > chopDistance):
    				// A notch when the cut amounts to more than what we had max cut distance
    				chopDistance = notch.NotchDistance;
    				break;
    		}
    	}

    	// Example: location (500, 0), direction (1, 0), chops of 5 and 12 and a notch of 20 for
    	// the other perspective give (488, 0). Without a qualifying machining the location is
    	// unchanged.
    	return chopDistance.HasValue ? profileConnection.Location.Absolute - (profileConnection.Direction * chopDistance.Value) : profileConnection.Location.Absolute;
    }
}
