/*
 * Builds the sill of an elevation as up to two metal profile elements, a profile and a ledge. Both
 * span from grid point (0,0) to the east end of the construction. CreateElements gets both section
 * geometries from a SillGeometryFactory built on the payload's sill information. It then asks
 * TryCreateProfileConnections to turn the two grid points into absolute end connections, with wall
 * offsets pulling the ledge ends inward. Both elements share one material, one empty layer setting
 * and one origin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories;

public sealed class SillElementFactory : FenestrationElementFactory<SillElementConfiguration>
{
    public SillElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap,
        StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
        : base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
    {
    }

    /// <summary>
    /// Runs lazily as an iterator and yields the profile first, then the ledge. If the profile
    /// geometry fails, the sequence ends before the ledge is tried. If only a connection fails,
    /// just that one element is skipped.
    /// </summary>
    public override IEnumerable<FenestrationElement> CreateElements(SillElementConfiguration elementData)
    {
        ElevationGridPayload payload = Construction.ElevationGridPayload;
        SillInformation sillInformation = payload.SillInformation;
        WallInformation wallInformation = payload.WallInformation;
        Suite suite = payload.SystemContainer.Suite.Item;

        SillGeometryFactory sillGeometryFactory = new (sillInformation);
        
        // A perspective is entered only when it has a base colour, so the map may hold zero, one
        // or two entries.
        Dictionary<SectionPerspective, ModelColor> profileBaseColors = new();
        ModelColor? interiorBaseColor = FenestrationElementColor.GetBaseProfileColor(SectionPerspective.Interior);
        if (interiorBaseColor is not null)
        {
            profileBaseColors.Add(SectionPerspective.Interior, interiorBaseColor);
        }
        ModelColor? exteriorBaseColor = FenestrationElementColor.GetBaseProfileColor(SectionPerspective.Exterior);
        if (exteriorBaseColor is not null)
        {
            profileBaseColors.Add(SectionPerspective.Exterior, exteriorBaseColor);
        }
        MaterialData materialData = new(suite.SuiteDefinition.Material, profileBaseColors);
        // Zero depth offset and no per-perspective depth overrides.
        LayerData layerData = new(0, new Dictionary<SectionPerspective, float>());

        // The origin refers to no grid element and gets a fresh id each time the sequence is
        // enumerated; both yielded elements share this one origin.
        FenestrationElementOrigin elementOrigin = new(Array.Empty<IReadableGridElement>(), Guid.NewGuid());
        Point startOrigin = new(0, 0);
        // The end point lies on the same grid row at the construction's current east length, so
        // the sill spans the full width.
        Point endOrigin = new(Construction.Size[FieldDirection.East].CurrentLength, 0);
        
        if (!sillGeometryFactory.TryCreateProfileSectionGeometry(out SectionGeometry? profileSectionGeometry))
        {
            yield break;
        }

        // The profile runs the full span with no offsets.
        if (TryCreateProfileConnections(startOrigin, 0, endOrigin, 0, out ProfileConnection? profileStartConnection, out ProfileConnection? profileEndConnection))
        {
            yield return new ProfileElement(elementOrigin, materialData, layerData,  ProfileUsageType.Metal, ArticleKeyFactory.CreateArticleKey(suite, profileSectionGeometry.SectionBlocks),
                profileSectionGeometry, Array.Empty<SectionLocation>(), profileStartConnection, profileEndConnection);
        }
        
        if (!sillGeometryFactory.TryCreateLedgeSectionGeometry(out SectionGeometry? ledgeSectionGeometry))
        {
            yield break;
        }
        
        // If the wall is split and its exterior right value is negative, the ledge start is pulled
        // inward by that amount. The exterior left value does the same for the ledge end. In every
        // other case the offset is 0.
        int ledgeStartOffset = wallInformation is { WallSplit: true, ExteriorRight: < 0 } ? wallInformation.ExteriorRight : 0;
        int ledgeEndOffset = wallInformation is { WallSplit: true, ExteriorLeft: < 0 } ? wallInformation.ExteriorLeft : 0;
        
        if (TryCreateProfileConnections(startOrigin, ledgeStartOffset, endOrigin, ledgeEndOffset,  out ProfileConnection? ledgeStartConnection, out ProfileConnection? ledgeEndConnection))
        {
            yield return new ProfileElement(elementOrigin, materialData, layerData,  ProfileUsageType.Metal,
                ArticleKeyFactory.CreateArticleKey(suite, ledgeSectionGeometry.SectionBlocks),
                ledgeSectionGeometry, Array.Empty<SectionLocation>(), ledgeStartConnection, ledgeEndConnection);
        }
    }

    /// <summary>
    /// Maps both grid points to absolute coordinates and builds connections whose directions point
    /// outward along the span. At the start the direction points away from the end, and at the end
    /// it points away from the start. An offset moves a point along its outward direction, so
    /// negative offsets shorten the span and positive ones lengthen it.
    /// </summary>
    private bool TryCreateProfileConnections(Point startOrigin, int startOffset, Point endOrigin, int endOffset, out ProfileConnection? startConnection, out ProfileConnection? endConnection)
    {
        startConnection = endConnection = null;
        Vector2 startOriginAbsolute = FieldAbsolutes[startOrigin];
        Vector2 endOriginAbsolute = FieldAbsolutes[endOrigin];
        
        // Fails when the combined inward pull of both offsets exceeds the span. For a span of
        // 1000, offsets -600 and -500 ask for 1100 and fail, while -300 and -400 ask for 700 and
        // pass.
        if (-startOffset + -endOffset > (endOriginAbsolute - startOriginAbsolute).Length())
        {
            return false;
        }

        Vector2 startDirection = Vector2.Normalize(startOriginAbsolute - endOriginAbsolute);
        Vector2 endDirection = Vector2.Normalize(endOriginAbsolute - startOriginAbsolute);

        // Example: with start (0,0), end (1000,0) and offsets -300 and -400, the start moves to
        // (300,0) and the end to (600,0).
        LocationSnapshot distantStartOrigin = new (startOrigin, startOriginAbsolute + startDirection * startOffset);
        LocationSnapshot distantEndOrigin = new (endOrigin, endOriginAbsolute + endDirection * endOffset);
        
        // Neither connection carries any machinings.
        startConnection = new ProfileConnection(distantStartOrigin, startDirection, Array.Empty<IProfileMachining>());
        endConnection = new ProfileConnection(distantEndOrigin, endDirection, Array.Empty<IProfileMachining>());

        return true;
    }
}
