/*
 * Builds glazing bead profile elements for an insertion surface, first for the outside perspective
 * and then for the inside one. A plain Sash insertion yields nothing. For each perspective, the
 * insertion's edge items are shrunk to the glazing bead's vertical axis. Items that share a
 * NormalToCenter are merged into one profile element, and the ends of that profile come from a
 * ProfileConnectionAnalyzer that is bound to the shrunk items. Colour comes from
 * FenestrationElementColor, and depth is taken relative to the insertion's glass position in the
 * depth map.
 */
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

public sealed class GlazingBeadProfileElementFactory : FenestrationElementFactory<Surface>
{
  public GlazingBeadProfileElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes,
    ElevationDepthMap depthMap, StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
    : base(construction,
      fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
  {
  }
    
  public override IEnumerable<FenestrationElement> CreateElements(Surface elementData)
  {
    // This check is deferred until enumeration, because the method is an iterator.
    if (elementData == null)
      throw new ArgumentNullException(nameof(elementData));

    var payloadSashType = elementData.GetSashType();
    if (payloadSashType == SashType.Sash)
      yield break;

    var depthMapItem = DepthMap.GetDepthMapItemFromInsertion(elementData);
    // All outside elements are yielded before any inside ones, and both passes share one depth map
    // item.
    foreach (var item in CreateElements(elementData, SectionPerspective.Outside, depthMapItem))
      yield return item;

    foreach (var item in CreateElements(elementData, SectionPerspective.Inside, depthMapItem))
      yield return item;
  }

  private IEnumerable<FenestrationElement> CreateElements(Surface elementData,
    SectionPerspective perspective, ElevationDepthMapItem depthMapItem)
  {
    var elevationGridPayload = Construction.ElevationGridPayload;
    var suite = elevationGridPayload.SystemContainer.Suite.Item!;
    var surfaceItemsUnshrinked = SurfaceItemContainerFactory.CreateFromInsertion(FieldAbsolutes, elementData);
    // Each edge is moved inward to the glazing bead axis of this perspective, taken from its
    // related section side.
    var surfaceItemsProfiles = surfaceItemsUnshrinked.CloneShrinked(surfaceItem =>
    {
      var sectionView = new SectionGeometryAxisGenerator(surfaceItem.Parameter.RelatedSectionSide);
      return sectionView.AxisVertical(ProfileUsageType.GlazingBead, perspective);
    });
    // The connection factory sees only this perspective's shrunk items, so connections are
    // computed separately for the outside and the inside.
    var profileConnectionFactory =
        new ProfileConnectionFactoryCache<SurfaceItem<EdgeSectionRelation>>(
          new GlazingBeadProfileConnectionFactory(Construction, surfaceItemsProfiles, perspective));
    var profileConnectionAnalyzer =
      new ProfileConnectionAnalyzer<SurfaceItem<EdgeSectionRelation>>(
        profileConnectionFactory);
    var processedItems = new List<SurfaceItem<EdgeSectionRelation>>();
    foreach (var surfaceItem in surfaceItemsProfiles)
    {
      // Skips items that already belong to a profile emitted for an earlier item with the same
      // NormalToCenter.
      if (processedItems.Contains(surfaceItem))
        continue;
            
      var sectionSide = surfaceItem.Parameter.RelatedSectionSide;
      var section = surfaceItem.Parameter.Edge.GetSection();
      var sectionGeometry = SectionGeometryProvider.ProvideSectionGeometry(section, ProfileUsageType.GlazingBead,
        sectionSide.Side, perspective);
      // If the geometry is invalid, this item yields no element. Its group is not marked as
      // processed, so another item of the same group can still produce one.
      if (!sectionGeometry.IsValid())
        continue;

      // All items that share this normal become one profile element, and its minimum and maximum
      // connections are taken over the whole group.
      var connectedSurfaceItems = surfaceItemsProfiles.ItemsByNormalToCenter(surfaceItem.NormalToCenter);
      processedItems.AddRange(connectedSurfaceItems);
      var profileConnectionMinimum =
        profileConnectionAnalyzer.GetProfileConnectionMinimum(FieldAbsolutes, connectedSurfaceItems);
      var profileConnectionMaximum =
        profileConnectionAnalyzer.GetProfileConnectionMaximum(FieldAbsolutes, connectedSurfaceItems);
      // The profile's depth is the glass line of this section side measured from the insertion's
      // glass position. No depth span override is set.
      var zLateOffset = sectionSide.GlassZ - depthMapItem.GlassPosition;
      var depthSpanOverride = new Dictionary<SectionPerspective, float>();
      var modelColorPerspective = new Dictionary<SectionPerspective, ModelColor>();
      var glazingBeadColor = FenestrationElementColor.GetGlazingBeadProfileColor(elementData, perspective);
      // The same bead colour is used on both faces. When the colour is null, no colour is set for
      // either face.
      if (glazingBeadColor != null)
      {
        modelColorPerspective.Add(SectionPerspective.Outside, glazingBeadColor);
        modelColorPerspective.Add(SectionPerspective.Inside, glazingBeadColor);
      }

      var articleKey = ArticleKeyFactory.CreateArticleKey(suite, sectionGeometry.SectionBlocks);
      var elementId = StatusRelations.ElementIds[elementData.UniqueIdentifier];
      var elementOrigin = new FenestrationElementOrigin(new[]{elementData}, elementId);
      // The element records one section location per grouped item, using that item's section and
      // its shrunk start and end.
      var sectionLocations = connectedSurfaceItems.Select(item =>
        new SectionLocation(item.Parameter.Edge.GetSection(), item.Start, item.End)).ToList();
      yield return new ProfileElement(elementOrigin,
        new MaterialData(suite.SuiteDefinition.Material, modelColorPerspective),
        new LayerData(zLateOffset, depthSpanOverride), ProfileUsageType.GlazingBead, articleKey,
        sectionGeometry, sectionLocations, profileConnectionMinimum, profileConnectionMaximum);
    }
  }
}
