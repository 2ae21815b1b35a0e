/*
 * Turns one or more insertion surfaces into reference-construction profile elements. The insertion
 * surfaces become a surface item container. Each item is cloned into a shrunk copy, using a
 * vertical axis derived from its related section side. The shrunk items are grouped by
 * normal-to-center, and one ProfileElement is yielded for each group whose section geometry is
 * valid. The connection minimum and maximum of each group come from an analyzer backed by a cache
 * around an InsertionProfileConnectionFactory, built over the same shrunk items. The front and
 * rear base profile colors are gathered once and shared by all yielded elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories
{
    public sealed class InsertionProfileElementFactory : FenestrationElementFactory<IReadOnlyList<Surface>>
    {
        public InsertionProfileElementFactory(
            Construction construction,
            FieldAbsolutes fieldAbsolutes,
            ElevationDepthMap depthMap,
            StatusRelations statusRelations,
            ISectionGeometryProvider sectionGeometryProvider)
            :base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider) {
        }

        /// <summary>
        /// Because this is an iterator, the null and empty checks only run when enumeration starts,
        /// not when the method is called.
        /// </summary>
        public override IEnumerable<FenestrationElement> CreateElements(IReadOnlyList<Surface> elementData) {
            if (elementData == null) {
                throw new ArgumentNullException(nameof(elementData));
            }
            if (elementData.Count == 0) {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(elementData));
            }
            var elevationGridPayload = Construction.ElevationGridPayload;
            var suite = elevationGridPayload.SystemContainer.Suite.Item;
            // A single surface goes through CreateFromInsertion and several go through
            // CreateFromInsertions; the empty case was already rejected above.
            var surfaceItemsInsertion = elementData.Count == 1
                ? SurfaceItemContainerFactory.CreateFromInsertion(FieldAbsolutes, elementData[0])
                : SurfaceItemContainerFactory.CreateFromInsertions(FieldAbsolutes, elementData);
            // The lambda supplies, per item, the vertical axis of its related section side for the
            // reference-construction usage, which CloneShrinked uses to build the shrunk
            // container.
            var surfaceItemsProfiles = surfaceItemsInsertion.CloneShrinked(
                surfaceItem => {
                    var sectionGeometryAxisGenerator = new SectionGeometryAxisGenerator(surfaceItem.Parameter.RelatedSectionSide);
                    return sectionGeometryAxisGenerator.AxisVertical(Database.Model.ProfileUsageType.ReferenceConstruction);
                });
            // The connection factory receives the shrunk items, so connections are analysed on the
            // same items the elements are built from.
            var profileConnectionFactoryCache = new ProfileConnectionFactoryCache<SurfaceItem<EdgeSectionRelation>>(
                new InsertionProfileConnectionFactory(
                    Construction,
                    surfaceItemsProfiles));
            var profileConnectionAnalyzer = new ProfileConnectionAnalyzer<SurfaceItem<EdgeSectionRelation>>(profileConnectionFactoryCache);
            // Holds every item already emitted as part of a group, so later members of that group
            // are skipped; Contains is a linear scan, making the loop quadratic in the item count.
            var processedItems = new List<SurfaceItem<EdgeSectionRelation>>();
            // Only perspectives with a non-null base color get an entry; this one dictionary
            // instance is passed into every MaterialData yielded below.
            var colorsInsertionProfile = new Dictionary<Database.Model.SectionPerspective, Database.Model.ModelColor>();
            var profileColorFront = FenestrationElementColor.GetBaseProfileColor(Database.Model.SectionPerspective.Front);
            if (profileColorFront != null) {
                colorsInsertionProfile.Add(Database.Model.SectionPerspective.Front, profileColorFront);
            }
            var profileColorRear = FenestrationElementColor.GetBaseProfileColor(Database.Model.SectionPerspective.Rear);
            if (profileColorRear != null) {
                colorsInsertionProfile.Add(Database.Model.SectionPerspective.Rear, profileColorRear);
            }

            foreach (var surfaceItem in surfaceItemsProfiles) {
                if (!processedItems.Contains(surfaceItem)) {
                    var relatedSectionSide = surfaceItem.Parameter.RelatedSectionSide;
                    var sectionInstance = surfaceItem.Parameter.Edge.GetSection();
                    var sectionGeometry = SectionGeometryProviderExtensions.ProvideSectionGeometry(SectionGeometryProvider, sectionInstance, Database.Model.ProfileUsageType.ReferenceConstruction, relatedSectionSide.Side);
                    // An item with invalid geometry is not marked as processed, so the other
                    // members of its group are each still tried on their own.
                    if (sectionGeometry.IsValid()) {
                        // All items sharing this item's normal-to-center form one profile; adding
                        // them to processedItems keeps that profile from being yielded again.
                        var profileSurfaces = surfaceItemsProfiles.ItemsByNormalToCenter(surfaceItem.NormalToCenter);
                        processedItems.AddRange(profileSurfaces);
                        var profileConnectionMinimum = profileConnectionAnalyzer.GetProfileConnectionMinimum(FieldAbsolutes, profileSurfaces);
                        var profileConnectionMaximum = profileConnectionAnalyzer.GetProfileConnectionMaximum(FieldAbsolutes, profileSurfaces);
                        var depthMapItem = DepthMap.GetDepthMapItemFromInsertion(surfaceItem.Parameter.Insertion);
                        // Example: a GlassZ of 40 and a GlassPosition of 25 give a layer position
                        // of 15.
                        var layerPosition = relatedSectionSide.GlassZ - depthMapItem.GlassPosition;
                        // Left empty, so no perspective gets a depth-span override.
                        var depthSpanOverride = new Dictionary<Database.Model.SectionPerspective, float>();
                        var articleKey = ArticleKeyFactory.CreateArticleKey(suite, sectionGeometry.SectionBlocks);
                        // The element id is always looked up with the first surface's identifier,
                        // even when several surfaces were passed.
                        var elementId = StatusRelations.ElementIds[elementData[0].UniqueIdentifier];
                        var elementOrigin = new FenestrationElementOrigin(elementData, elementId);
                        // Each group member contributes one location spanning its own Start to End
                        // on its edge's section.
                        var sectionGeometryLocations = profileSurfaces.Select(item => new SectionLocation(item.Parameter.Edge.GetSection(), item.Start, item.End)).ToList();
                        yield return new ProfileElement(
                            elementOrigin,
                            new MaterialData(suite.SuiteDefinition.Material, colorsInsertionProfile),
                            new LayerData(layerPosition, depthSpanOverride),
                            Database.Model.ProfileUsageType.ReferenceConstruction, 
                            articleKey,
                            sectionGeometry,
                            sectionGeometryLocations, 
                            profileConnectionMinimum,
                            profileConnectionMaximum);
                    }
                }
            }
        }
    }
}
