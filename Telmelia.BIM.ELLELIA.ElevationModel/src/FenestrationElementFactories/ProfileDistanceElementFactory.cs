/*
 * Builds at most one ProfileDistanceElement for a group of surfaces when any of their section
 * sides has a distance width. CreateElements merges the surfaces into one item container and
 * shrinks it with CreateContourMain to get the main fill contour. It then shrinks each qualifying
 * surface on its own with CreateContourSub to get further contours. GetProfileDepthCenter measures
 * the shrunk main container to set the element's depth and its view and back offsets.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

public sealed class ProfileDistanceElementFactory : FenestrationElementFactory<IReadOnlyList<Surface>>
{
    public ProfileDistanceElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap, StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
        : base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
    {
    }

    public override IEnumerable<FenestrationElement> CreateElements(IReadOnlyList<Surface> elementData)
    {
        // Because the method is an iterator, this check and the empty check run only when
        // enumeration starts, not when CreateElements is called.
        if (elementData == null)
        {
            throw new ArgumentNullException(nameof(elementData));
        }

        if (elementData.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(elementData));
        }

        List<IReadOnlyList<Vector2>> fillContours = [];

        // A single surface uses the single-insertion builder, while several surfaces are merged so
        // that their combined outline becomes the main contour.
        SurfaceItemContainer<EdgeSectionRelation> surfaceItemsProfiles = elementData.Count == 1
            ? SurfaceItemContainerFactory.CreateFromInsertion(FieldAbsolutes, elementData[0])
            : SurfaceItemContainerFactory.CreateFromInsertions(FieldAbsolutes, elementData);

        // When no side has a distance width there is nothing to fill, so the sequence ends empty.
        if (!surfaceItemsProfiles.Any(surfaceItem => surfaceItem.Parameter.RelatedSectionSide.HasDistWidth))
        {
            yield break;
        }

        // GetProfileDepthCenter reuses surfaceGlass, so depth is measured on the shrunk combined
        // container, not on the raw one.
        SurfaceItemContainer<EdgeSectionRelation> surfaceGlass = surfaceItemsProfiles.CloneShrinked(CreateContourMain);
        fillContours.Add(surfaceGlass.GetContour());

        // A surface without a distance-width side adds no contour, so there can be fewer sub
        // contours than surfaces.
        foreach (Surface surface in elementData)
        {
            SurfaceItemContainer<EdgeSectionRelation> surfaceItemsProfile = SurfaceItemContainerFactory.CreateFromInsertion(FieldAbsolutes, surface);

            if (surfaceItemsProfile.Any(surfaceItem => surfaceItem.Parameter.RelatedSectionSide.HasDistWidth))
            {
                SurfaceItemContainer<EdgeSectionRelation> surfaceInsulation = surfaceItemsProfile.CloneShrinked(CreateContourSub);
                fillContours.Add(surfaceInsulation.GetContour());
            }
        }

        // Example: a center of 7.5 and an offset of 23.1 give ViewSide 30.6 and BackSide -15.6 in
        // the map below.
        float positionDepthCenter = GetProfileDepthCenter(surfaceGlass, out float rangeOffset);

        var depthMap = new Dictionary<SectionPerspective, float> {
            { SectionPerspective.ViewSide, positionDepthCenter + rangeOffset },
            { SectionPerspective.BackSide, positionDepthCenter - rangeOffset }
        };

        var suite = Construction.ElevationGridPayload.SystemContainer.Suite.Item;
        var profileColors = new Dictionary<SectionPerspective, ModelColor>();
        var profileColorViewSide = FenestrationElementColor.GetBaseProfileColor(SectionPerspective.ViewSide);
        if (profileColorViewSide is not null)
        {
            profileColors.Add(SectionPerspective.ViewSide, profileColorViewSide);
        }
        var profileColorBackSide = FenestrationElementColor.GetBaseProfileColor(SectionPerspective.BackSide);
        if (profileColorBackSide is not null)
        {
            profileColors.Add(SectionPerspective.BackSide, profileColorBackSide);
        }
        var elementIdentifier = this.StatusRelations.ElementIds[elementData[0].UniqueIdentifier];
        yield return new ProfileDistanceElement(new FenestrationElementOrigin(elementData, elementIdentifier), new MaterialData(suite.SuiteDefinition.Material, profileColors), new LayerData(positionDepthCenter, depthMap), fillContours);
    }

    /// <summary>
    /// Returns the midpoint between the smallest view distance and the largest back distance of the
    /// items, and sets rangeOffset to 0.33 of the widest section. Example at glass offset 40: MinZ
    /// 0 and MaxZ 70 give 40 and -30 (width 70), and MinZ 5 and MaxZ 60 give 35 and -20. The center
    /// is then (35 + -20) / 2 = 7.5, and the offset is 70 × 0.33 = 23.1.
    /// </summary>
    private float GetProfileDepthCenter(SurfaceItemContainer<EdgeSectionRelation> surfaceGlass, out float rangeOffset)
    {
        var edgesViewDistance = new List<float>();
        var edgesBackDistance = new List<float>();
        var sectionWidths = new List<float>();

        foreach (SurfaceItem<EdgeSectionRelation> surfaceItem in surfaceGlass)
        {
            ElevationDepthMapItem depthMapItem = DepthMap.GetDepthMapItemFromInsertion(surfaceItem.Parameter.Insertion);

            // Each item looks up the depth map entry of its own insertion, so merged surfaces with
            // different glass positions are each measured against their own.
            float viewDepth = surfaceItem.Parameter.RelatedSectionSide.GlassZ - depthMapItem.GlassPosition;
            float viewDistance = viewDepth - surfaceItem.Parameter.RelatedSectionSide.MinZ;
            float backDistance = viewDepth - surfaceItem.Parameter.RelatedSectionSide.MaxZ;

            edgesViewDistance.Add(viewDistance);
            edgesBackDistance.Add(backDistance);
            sectionWidths.Add(viewDistance - backDistance);
        }

        float viewDistanceMin = edgesViewDistance.Min();
        float backDistanceMax = edgesBackDistance.Max();
        rangeOffset = sectionWidths.Max() * 0.33f;

        return (viewDistanceMin + backDistanceMax) / 2f;
    }

    /// <summary>
    /// Gives CloneShrinked the smaller of the two outer boundary-layer axes for the combined main
    /// contour.
    /// </summary>
    private static float CreateContourMain(SurfaceItem<EdgeSectionRelation> surfaceItem)
    {
        SectionGeometryAxisGenerator axisGenerator = new SectionGeometryAxisGenerator(surfaceItem.Parameter.RelatedSectionSide);
        float axisViewSide = axisGenerator.AxisVertical(ProfileUsageType.BoundaryLayerOutside, SectionPerspective.BackSide);
        float axisBackSide = axisGenerator.AxisVertical(ProfileUsageType.BoundaryLayerOutside, SectionPerspective.ViewSide);

        return Math.Min(axisViewSide, axisBackSide);
    }

    /// <summary>
    /// Gives the per-surface contours the larger of the two inner boundary-layer axes, so sub
    /// contours follow the inner layer while the main contour follows the outer layer.
    /// </summary>
    private static float CreateContourSub(SurfaceItem<EdgeSectionRelation> surfaceItem)
    {
        SectionGeometryAxisGenerator axisGenerator = new SectionGeometryAxisGenerator(surfaceItem.Parameter.RelatedSectionSide);
        float axisViewSide = axisGenerator.AxisVertical(ProfileUsageType.BoundaryLayerInside, SectionPerspective.BackSide);
        float axisBackSide = axisGenerator.AxisVertical(ProfileUsageType.BoundaryLayerInside, SectionPerspective.ViewSide);

        return Math.Max(axisViewSide, axisBackSide);
    }
}
