/*
 * Builds the single filling element for an insertion surface. The surface's edge items are shrunk
 * inward to the glass line, and their contour becomes the filling outline. GetProfileDepthCenter
 * finds the depth centre of the filling from the sections around it, and the outside and inside
 * faces are placed half the filling thickness to either side of that centre. Glass gets no colour,
 * while a panel takes the sash profile colours from FenestrationElementColor.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

public sealed class FillingElementFactory : FenestrationElementFactory<Surface>
{
  public FillingElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap,
    StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider) : base(construction,
    fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
  {
  }

  public override IEnumerable<FenestrationElement> CreateElements(Surface elementData)
  {
    // Because the method is an iterator, this check and every later step run only when the result
    // is first enumerated, not when CreateElements is called.
    if (elementData == null)
      throw new ArgumentNullException(nameof(elementData));

    var surfaceGlassUnshrinked = SurfaceItemContainerFactory.CreateFromInsertion(FieldAbsolutes, elementData);
    // Each edge is moved inward by the value CreateContourGlass returns for it, so the contour
    // follows the glass edge instead of the field outline.
    var surfaceGlass = surfaceGlassUnshrinked.CloneShrinked(CreateContourGlass);
    var contourGlass = surfaceGlass.GetContour();
    var surfacePayload = elementData.GetPayload<InsertionGridPayload>();
    var halfThickness = surfacePayload.Filling.TotalThickness / 2;
    // For fixed glazing or a plain Sash, the depth range comes from the whole edge section.
    // Otherwise only the section side that faces the insertion is used.
    var isMainProfilesFixedGlazing = surfacePayload.SashType.IsFixedGlazing()
        || (surfacePayload.SashType == SashType.Sash);
    var profileDepthCenter= GetProfileDepthCenter(surfaceGlass, isMainProfilesFixedGlazing);
    var depthMapItem = DepthMap.GetDepthMapItemFromInsertion(elementData);
    // For example, a centre of 10 and a total thickness of 24 give an outside face at 22 and an
    // inside face at -2.
    var layerPositions = new Dictionary<SectionPerspective, float>{
      [SectionPerspective.Outside] = profileDepthCenter + halfThickness,
      [SectionPerspective.Inside] = profileDepthCenter - halfThickness,
    };
    var layerData = new LayerData(depthMapItem.GlassPosition, layerPositions);
    var suite = Construction.ElevationGridPayload.SystemContainer.Suite.Item!;
    var elementId = StatusRelations.ElementIds[elementData.UniqueIdentifier];
    var elementOrigin = new FenestrationElementOrigin(new[]{elementData}, elementId);
    var fillingType = surfacePayload.Filling.FillingType;
    // Exactly one element is yielded. Any filling type other than Glass or Panel throws during
    // enumeration.
    switch (fillingType)
    {
      case FillingType.Glass:
        yield return new GlassFillingElement(elementOrigin, layerData, surfacePayload.Filling, contourGlass);
        break;
      case FillingType.Panel:
        // Only non-null colours are added, so a panel may carry colours for two, one or no
        // perspectives.
        var modelColorPerspective = new Dictionary<SectionPerspective, ModelColor>();
        var colorOutward = FenestrationElementColor.GetSashProfileColor(elementData, SectionPerspective.Outside);
        if (colorOutward != null)
          modelColorPerspective.Add(SectionPerspective.Outside, colorOutward);
        var colorInward = FenestrationElementColor.GetSashProfileColor(elementData, SectionPerspective.Inside);
        if (colorInward != null)
          modelColorPerspective.Add(SectionPerspective.Inside, colorInward);
        var materialData = new MaterialData(suite.SuiteDefinition.Material, modelColorPerspective);
        yield return new PanelFillingElement(elementOrigin, materialData, layerData, surfacePayload.Filling, contourGlass);
        break;
      default:
        throw new ArgumentOutOfRangeException(nameof(fillingType), fillingType, null);
    }
  }

  /// <summary>
  /// For each edge, offsetZ is how far its section side's glass line lies from the glass position
  /// of that edge's insertion. The section's MinZ and MaxZ are subtracted from offsetZ, and the
  /// result is the midpoint of the smallest min-based value and the largest max-based value. For
  /// example, one edge with offsetZ 5, MinZ -20 and MaxZ 30 gives 25 and -25, so the centre is 0.
  /// An empty container makes Min throw.
  /// </summary>
  private float GetProfileDepthCenter(SurfaceItemContainer<EdgeSectionRelation> surfaceGlass,
    bool mainProfile)
  {
    var minValues = new List<float>();
    var maxValues = new List<float>();
    foreach (var surfaceItem in surfaceGlass)
    {
      var edgeSectionRelation = surfaceItem.Parameter;
      var depthMapItem = DepthMap.GetDepthMapItemFromInsertion(edgeSectionRelation.Insertion);
      
      var glassZ = edgeSectionRelation.RelatedSectionSide.GlassZ;
      var offsetZ = glassZ - depthMapItem.GlassPosition;
      if (mainProfile)
      {
        var section = edgeSectionRelation.Edge.GetSection();
        minValues.Add(offsetZ - section.Section.MinZ);
        maxValues.Add(offsetZ - section.Section.MaxZ);
      }
      else
      {
        minValues.Add(offsetZ - edgeSectionRelation.RelatedSectionSide.MinZ);
        maxValues.Add(offsetZ - edgeSectionRelation.RelatedSectionSide.MaxZ);
      }
    }

    var min = minValues.Min();
    var max = maxValues.Max();
    return (min + max) / 2;
  }

  /// <summary>
  /// The shrink distance for an edge is the smaller of its inside and outside glass locations.
  /// </summary>
  private static float CreateContourGlass(SurfaceItem<EdgeSectionRelation> surfaceItem)
  {
    var sectionSideWidthInside = surfaceItem.Parameter.RelatedSectionSide[SectionPerspective.Inside];
    var sectionSideWidthOutside = surfaceItem.Parameter.RelatedSectionSide[SectionPerspective.Outside];
    var contourInwardValue = GetGlassLocation(sectionSideWidthInside);
    var contourOutwardValue = GetGlassLocation(sectionSideWidthOutside);
    return Math.Min(contourInwardValue, contourOutwardValue);
  }

  /// <summary>
  /// For example, a side range maximum of 60 and a glazing bead width of 20 give a glass location
  /// of 50.
  /// </summary>
  private static float GetGlassLocation(SectionSideWidths sectionSideWidths)
  {
    var glazingBeadHalfWidth = sectionSideWidths.GlazingBeadWidth / 2;
    return sectionSideWidths.GetRange().Maximum - glazingBeadHalfWidth;
  }
}
