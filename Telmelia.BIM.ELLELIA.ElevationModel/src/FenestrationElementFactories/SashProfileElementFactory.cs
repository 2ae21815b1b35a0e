/*
 * Turns one sash surface into ProfileElements for the inner boundary layer, one for each group of
 * items that share a NormalToCenter. The surface outline is shrunk to the inner-layer axes. That
 * shrunk container feeds both the connection factory, wrapped in a cache and an analyzer, and the
 * loop that emits elements. Each group gets a section geometry, an article key, a depth and its
 * minimum and maximum connections. Fixed unglazed and fixed glazed sashes yield an empty sequence.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories
{
    public sealed class SashProfileElementFactory : FenestrationElementFactory<Surface>
    {
        public SashProfileElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap, Status.StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
            : base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
        {
        }

        /// <param name="elementData">zu analysierende Ausgangsdaten</param>
        /// <returns>Enumeration mit SashProfile-Elementen</returns>
        public override IEnumerable<FenestrationElement> CreateElements(Surface? elementData)
        {
            // Since this is an iterator, the null check fires on first enumeration, not at the
            // call.
            if (elementData == null)
            {
                throw new ArgumentNullException(nameof(elementData));
            }

            SashType sashType = elementData.GetSashType();

            // Both sash-type checks run before any geometry or connection work is done.
            if (sashType == SashType.FixedUnglazed)
            {
                yield break;
            }

            if (sashType.IsFixedGlazing())
            {
                yield break;
            }

            var elevationGridPayload = Construction.ElevationGridPayload;
            var suite = elevationGridPayload.SystemContainer.Suite.Item;
            var depthMapItem = DepthMap.GetDepthMapItemFromInsertion(elementData);
            var surfaceItemsProfiles = SurfaceItemContainerFactory.CreateFromInsertion(FieldAbsolutes, elementData);

            // Die Oberflächen werden anhand der Achsen ihrer zugehörigen Profile geschrumpft
            var surfaceItemsProfilesAxis = surfaceItemsProfiles.CloneShrinked(surfaceItem =>
            {
                var axisGenerator = new SectionGeometryAxisGenerator(surfaceItem.Parameter.RelatedSectionSide);
                return axisGenerator.AxisVertical(ProfileUsageType.BoundaryLayerInside);
            });

            // The analyzer asks the cache, which asks the raw factory built on the shrunk
            // container, so connections come from the same axes the loop walks.
            var connectionProviderRaw = new SashProfileConnectionFactory(Construction, surfaceItemsProfilesAxis);
            var connectionProvider = new ProfileConnectionFactoryCache<SurfaceItem<EdgeSectionRelation>>(connectionProviderRaw);
            var profileConnectionProvider = new ProfileConnectionAnalyzer<SurfaceItem<EdgeSectionRelation>>(connectionProvider);

            // Holds items already emitted as part of a group, so each group yields one element
            // even though the loop visits every item.
            List<SurfaceItem<EdgeSectionRelation>> processedItems = new List<SurfaceItem<EdgeSectionRelation>>();

            Dictionary<SectionPerspective, ModelColor> colorsSashProfile = new Dictionary<SectionPerspective, ModelColor>();

            // A side whose color is null is left out of the dictionary, and this same dictionary
            // instance is passed to every element of this surface.
            var sashProfileColorViewSide = this.FenestrationElementColor.GetSashProfileColor(elementData, SectionPerspective.ViewSide);
            if (sashProfileColorViewSide is not null)
            {
                colorsSashProfile.Add(SectionPerspective.ViewSide, sashProfileColorViewSide);
            }
            var sashProfileColorBackSide = this.FenestrationElementColor.GetSashProfileColor(elementData, SectionPerspective.BackSide);
            if (sashProfileColorBackSide is not null)
            {
                colorsSashProfile.Add(SectionPerspective.BackSide, sashProfileColorBackSide);
            }

            foreach (SurfaceItem<EdgeSectionRelation> item in surfaceItemsProfilesAxis)
            {
                if (processedItems.Contains(item))
                {
                    continue;
                }

                SectionSide sectionSide = item.Parameter.RelatedSectionSide;
                SectionInstance section = item.Parameter.Edge.GetSection();

                // When the geometry is invalid the item is skipped without marking its group, so
                // later items of that group are tried again.
                SectionGeometry sectionGeometry = SectionGeometryProvider.ProvideSectionGeometry(section, ProfileUsageType.BoundaryLayerInside, sectionSide.Side);
                if (!sectionGeometry.IsValid())
                {
                    continue;
                }

                // Items that share this NormalToCenter form one profile run, and they are marked
                // processed before the yield.
                IReadOnlyList<SurfaceItem<EdgeSectionRelation>> surfaceItemsProfileNormal = surfaceItemsProfilesAxis.ItemsByNormalToCenter(item.NormalToCenter);
                processedItems.AddRange(surfaceItemsProfileNormal);

                // The minimum and maximum connections are computed over the whole group, not over
                // the single item that started it.
                ProfileConnection profileMinimum = profileConnectionProvider.GetProfileConnectionMinimum(FieldAbsolutes, surfaceItemsProfileNormal);
                ProfileConnection profileMaximum = profileConnectionProvider.GetProfileConnectionMaximum(FieldAbsolutes, surfaceItemsProfileNormal);

                // Depth is the section's glass Z relative to the surface's glass position in the
                // depth map, and the override dictionary stays empty.
                float depth = sectionSide.GlassZ - depthMapItem.GlassPosition;
                var depthSpanOverride = new Dictionary<SectionPerspective, float>();
                var articleKey = ArticleKeyFactory.CreateArticleKey(suite, sectionGeometry.SectionBlocks);
                var elementIdentifier = this.StatusRelations.ElementIds[elementData.UniqueIdentifier];
                var origin = new FenestrationElementOrigin([elementData], elementIdentifier);
                // Each grouped item adds one SectionLocation with its own section, start and end,
                // so a run made of several items keeps every piece.
                var sectionLocations = surfaceItemsProfileNormal
                    .Select(item => new SectionLocation(item.Parameter.Edge.GetSection(), item.Start, item.End))
                    .ToList();

                yield return new ProfileElement(origin, new MaterialData(suite.SuiteDefinition.Material, colorsSashProfile), new LayerData(depth, depthSpanOverride), ProfileUsageType.BoundaryLayerInside, articleKey, sectionGeometry, sectionLocations, profileMinimum, profileMaximum);
            }
        }
    }
}
