/*
 * Turns a surface into one symbol element that marks its sash type. The surface contour is shrunk
 * edge by edge by the wider related section side plus one. Its bounding box then goes to
 * SymbolFactory together with the sash type. The element is placed at the surface's glass position
 * from the depth map and uses the id StatusRelations holds for the surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

public sealed class SymbolElementFactory : FenestrationElementFactory<Surface>
{
    public SymbolElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap, StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider) : base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
    {
    }

    /// <summary>
    /// This is an iterator, so the null check and all the work run on first enumeration rather than
    /// at the call, and exactly one element is yielded.
    /// </summary>
    public override IEnumerable<FenestrationElement> CreateElements(Surface elementData)
    {
        if (elementData is null)
        {
            throw new ArgumentNullException(nameof(elementData));
        }

        SashType sashType = elementData.GetSashType();

        IReadOnlyList<Vector2> contour = SurfaceItemContainerFactory
            .CreateFromInsertion(FieldAbsolutes, elementData)
            .CloneShrinked(CreateContourSymbol)
            .GetContour();

        // Component-wise minimum and maximum over all contour points give the corners of the
        // bounding box; Aggregate throws on an empty contour.
        Vector2 minimum = contour
            .Aggregate(Vector2.Min); 
        Vector2 maximum = contour
            .Aggregate(Vector2.Max);
        
        SymbolDescription symbolDescription = SymbolFactory.GenerateSymbolDescription(minimum, maximum, sashType);
        
        float offset = DepthMap.GetDepthMapItemFromInsertion(elementData).GlassPosition;
        Dictionary<SectionPerspective, float> depthSpanOverride = new();
        LayerData layerData = new(offset, depthSpanOverride);
        
        // Looks up the id by the surface's unique identifier, so the symbol carries the id
        // recorded for its surface.
        Guid id = StatusRelations.ElementIds[elementData.UniqueIdentifier];
        FenestrationElementOrigin elementOrigin = new(new IReadableGridElement[] { elementData }, id);
        
        yield return new SymbolElement(elementOrigin, layerData, sashType, symbolDescription);
    }

    /// <summary>
    /// Per-edge amount handed to CloneShrinked: the larger of the interior and exterior values. For
    /// example, side maxima of 40 and 55 give 56.
    /// </summary>
    private static float CreateContourSymbol(SurfaceItem<EdgeSectionRelation> surfaceItem)
    {
        SectionSideWidths interiorSide = surfaceItem.Parameter.RelatedSectionSide[SectionPerspective.Interior];
        SectionSideWidths exteriorSide = surfaceItem.Parameter.RelatedSectionSide[SectionPerspective.Exterior];
        
        float interiorSymbolWidth = GetSymbolLocation(interiorSide);
        float exteriorSymbolWidth = GetSymbolLocation(exteriorSide);

        return Math.Max(interiorSymbolWidth, exteriorSymbolWidth);
    }

    /// <summary>
    /// One unit past the top of the side's width range.
    /// </summary>
    private static float GetSymbolLocation(SectionSideWidths sectionSideWidths)
    {
        return sectionSideWidths.GetRange().Maximum + 1;
    }
}
