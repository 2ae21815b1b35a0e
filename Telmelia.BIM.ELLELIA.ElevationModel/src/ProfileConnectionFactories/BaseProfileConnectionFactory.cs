/*
 * Computes where a primary profile on a grid edge ends at each of its two nodes and which
 * machinings it needs there. The start and end entry points turn the edge direction so it points
 * outward at the chosen node. They hand that direction and an empty machining list to the node
 * resolver, then wrap the returned position, the direction and whatever machinings were appended
 * into a connection. The resolver looks at the other edges meeting at the node, the edge's own
 * section and the suite's connection rules, filtered by profile type and insertion. It then stops
 * at the node, shifts along the direction, notches or cuts, and a case no rule settles is logged
 * and falls back to a notch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.Miter;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Range = Telmelia.BIM.Shared.DataModel.Range<float>;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories;

/// <summary>
/// Targets primary profiles only, through ProfileUsageTypeTarget, and reports no section
/// perspective target; all node logic lives in the private resolver and its helpers, which read the
/// grid and suite from the construction given at creation.
/// </summary>
public sealed class BaseProfileConnectionFactory : ProfileConnectionFactory<Edge>
{
    /// <summary>
    /// Fails fast on a null construction because every node resolution reads its root grid and
    /// elevation payload.
    /// </summary>
    public BaseProfileConnectionFactory(Construction construction)
    {
        Construction = construction ?? throw new ArgumentNullException(nameof(construction));
    }

    public override Construction Construction { get; }

    public override SectionPerspective? SectionPerspectiveTarget => null;

    public override ProfileUsageType ProfileUsageTypeTarget => ProfileUsageType.Primary;

    /// <summary>
    /// Gets the target position of the node based on the situation.
    /// </summary>
    private Vector2 GetNodePosition(FieldAbsolutes constructionAbsolutes, Edge edge, Point nodeLocation, Vector2 direction, ICollection<IProfileMachining> profileMachinings)
    {
        // Neighbours are every other edge of the root grid whose start or end equals this node,
        // compared by point value and excluding the edge itself by reference; they are then split
        // by whether their alignment matches this edge's.
        var edgeAlignment = edge.GetAlignment();
        var neighbours = Construction.RootGrid.Elements
                                     .OfType<Edge>()
                                     .Where(item => !ReferenceEquals(item, edge) && (nodeLocation == item.StartNode || nodeLocation == item.EndNode))
                                     .ToList();
        var neighboursDifferentAlignment = neighbours.Where(neighbour => neighbour.GetAlignment() != edgeAlignment).ToList();
        var neighboursSameAlignment = neighbours.Where(neighbour => neighbour.GetAlignment() == edgeAlignment).ToList();
        // The absolute node position is the default result: an edge with no crossing neighbour,
        // only collinear ones or none at all, ends exactly on it.
        var edgeNodeOffset = constructionAbsolutes[nodeLocation];

        //Alleenstaande profielen beeindigen op het node punt
        if (neighboursDifferentAlignment.Count == 0)
            return edgeNodeOffset;

        // Determining the insertion type of the miter
        var commonMiterInsertion = CommonInsertion(edge, neighboursDifferentAlignment[0]);
        // The shared surface is taken from the first crossing neighbour only and may be null when
        // no surface of this edge is shared; each crossing neighbour then gets its own relation
        // built from the surface it shares with this edge.
        var relatedProfileConnectionSide = EdgeSectionRelation.CreateFromInsertion(commonMiterInsertion, edge);

        var neighboursEdgeSectionRelations = neighboursDifferentAlignment
                                             .Select(neighbourEdge => EdgeSectionRelation.CreateFromInsertion(CommonInsertion(edge, neighbourEdge), neighbourEdge))
                                             .ToList();
        // Resolves this edge's connection side and the neighbour side it meets; both outputs feed
        // the shift, notch and cut helpers below.
        GetRelatedProfileConnectionSides(relatedProfileConnectionSide, neighboursEdgeSectionRelations, out var profileConnectionSide, out var neighbourProfileConnectionSides);

        var section = edge.GetPayload<SectionGridPayload>().SectionInstance;
        var suite = Construction.ElevationGridPayload.SystemContainer.Suite.Item;
        var isCurtainWall = suite.SuiteDefinition.IsCurtainWall;
        var hasSameAlignment = neighboursSameAlignment.Count > 0;
        // At this point at least one crossing neighbour exists, so this flag is true exactly when
        // there is a single one.
        var hasNeighbourSize = neighboursDifferentAlignment.Count <= 1;
        var hasSameSize = neighboursDifferentAlignment.Any(neighbourEdge => neighbourEdge.GetSection().Section.Profile == section.Section.Profile);

        var hasDoorSash = neighboursDifferentAlignment.Any(neighbourEdge => neighbourEdge.GetSashTypeSide1().IsDoor() || neighbourEdge.GetSashTypeSide2().IsDoor());
        // Unlike the other flags, bottom profiles are looked for among all neighbours, collinear
        // ones included, and count only when that neighbour also has a door sash on either side.
        var hasBottomProfiles = neighbours.Any(neighbourEdge => neighbourEdge.GetSection().Section.GetTypeOfProfile() == TypeOfProfile.BTProfile &&
                                                                (neighbourEdge.GetSashTypeSide1().IsDoor() || neighbourEdge.GetSashTypeSide2().IsDoor()));
        var hasDoubleCasementProfiles = neighboursDifferentAlignment.Any(neighbourEdge => neighbourEdge.GetSection().Section.DoubleCasement != 0);
        var hasBottomDoubleCasementProfiles = neighboursSameAlignment.Any(neighbourEdge => neighbourEdge.GetSection().Section.DoubleCasement != 0);

        var miter = GetInsertionType(CompatibilityPayloadExtensions.GetSashType(commonMiterInsertion).AsDataBaseType());
        var profileType = GetProfileType(section.Section);

        var hasBottomTransom = profileType == ProfileType.BottomTransom;

        // Since GetProfileType yields only BottomTransom, Frame or Standard, the Universal
        // exclusion never removes a match here, and hasFrame below ends up true exactly when the
        // edge itself is a Frame type with at least one matching rule.
        var connections = suite.Connections.Where(connection => connection.ProfileType == profileType && connection.InsertionType == miter && connection.ProfileType != ProfileType.Universal)
                               .ToList();
        var hasStraight = false;
        // With no matching rule both angle flags start true, so the alignment switch below never
        // falls through to the logged fallback for lack of rules.
        var hasDegrees90 = connections.Count == 0;
        var hasOtherAngles = connections.Count == 0;
        var hasFrame = false;

        // Each rule can only raise flags: a Fixed rule allows the straight cut, and a Horizontal
        // or Vertical passing orientation marks the 90 degree or other-angle case.
        foreach (var connection in connections)
        {
            if (connection.ConnectionType == ConnectionType.Fixed)
            {
                hasStraight = true;
            }

            if (connection.PassingOrientation == PassingOrientation.Horizontal)
            {
                hasDegrees90 = true;
            }

            if (connection.PassingOrientation == PassingOrientation.Vertical)
            {
                hasOtherAngles = true;
            }

            if (connection.ProfileType == ProfileType.Frame)
            {
                hasFrame = true;
            }
        }

        var isDoubleCasement = edge.GetSection().Section.DoubleCasement != 0;
        // Holds interior and exterior extensions only for a double-casement edge and is empty
        // otherwise; it is computed before the branches because every notch path takes it.
        var axisWidthExtensions = GetAxisWidthExtensions(neighbourProfileConnectionSides, neighboursEdgeSectionRelations, isDoubleCasement);

        // Rules are tried in a fixed order and the first match wins: double casement, door bottom
        // profiles, collinear neighbours, the frame cut, then the alignment switch; reordering
        // changes which machining an edge gets.
        if (isDoubleCasement)
            return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);

        // Next to a door bottom profile, a horizontal edge is shifted and a vertical non
        // bottom-transom edge is notched. A bottom transom beside a double-casement neighbour
        // stops at the node, and any other bottom transom is notched to line up with the sash
        // ends.
        if (hasBottomProfiles)
        {
            if (edgeAlignment == Alignment.Horizontal)
            {
                return CreateExpandedLocation(edgeNodeOffset, direction, neighbourProfileConnectionSides);
            }

            if (!hasBottomTransom)
            {
                return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);
            }

            if (hasDoubleCasementProfiles)
            {
                return edgeNodeOffset;
            }

            return CreateNotchMachiningsBottomProfile(neighbourProfileConnectionSides, edgeNodeOffset, direction, axisWidthExtensions, profileMachinings);
        }

        // With a collinear neighbour, horizontal edges and Frame edges end at the node unless the
        // double-casement or curtain-wall case above asks for a notch; a vertical non-Frame edge
        // falls through to the later rules.
        if (hasSameAlignment)
        {
            if (hasBottomDoubleCasementProfiles && edgeAlignment == Alignment.Horizontal)
                return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);

            if (isCurtainWall && edgeAlignment == Alignment.Vertical)
                return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);

            if (hasFrame)
                return edgeNodeOffset;

            if (edgeAlignment == Alignment.Horizontal)
                return edgeNodeOffset;
        }

        // A straight cut is used only for a Frame edge with a fixed rule that meets a door-sash
        // neighbour of the same profile outside a curtain wall; the cut direction is perpendicular
        // to the start-to-end direction, on the edge's own connection side.
        if (hasFrame && hasDoorSash && hasSameSize && !isCurtainWall && hasStraight)
        {
            var relatedInstanceSide = profileConnectionSide.RelatedInstanceSide;
            var relativeMiterDirection = GetMiterDirection(constructionAbsolutes.GetDirectionNormalized(edge.StartNode, edge.EndNode), relatedInstanceSide);

            return CreateCutMachinings(edgeNodeOffset, direction, relativeMiterDirection, profileConnectionSide, neighbourProfileConnectionSides, profileMachinings);
        }

        switch (edgeAlignment)
        {
            case Alignment.Horizontal:
                if (hasDegrees90)
                {
                    if (hasSameAlignment || hasFrame || isCurtainWall)
                        return CreateExpandedLocation(edgeNodeOffset, direction, neighbourProfileConnectionSides);

                    //In de gevallen van Miters
                    return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);
                }

                if (hasOtherAngles)
                {
                    return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);
                }

                break;
            case Alignment.Vertical:
                if (hasBottomTransom)
                {
                    return CreateNotchMachiningsBottomProfile(neighbourProfileConnectionSides, edgeNodeOffset, direction, axisWidthExtensions, profileMachinings);
                }

                // Operator precedence makes this (a single crossing neighbour and not Frame) or
                // any double-casement crossing neighbour.
                if (hasNeighbourSize && !hasFrame || hasDoubleCasementProfiles)
                    return edgeNodeOffset;

                if (hasDegrees90 || isCurtainWall)
                {
                    //In het geval van Miters
                    return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);
                }

                if (hasOtherAngles)
                {
                    //In het geval van andere hoeken (Miter 2)
                    return CreateExpandedLocation(edgeNodeOffset, direction, neighbourProfileConnectionSides);
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(edgeAlignment), edgeAlignment, null);
        }

        // Reached when matching rules exist but none sets an angle flag that the alignment case
        // accepts; the edge still gets a notch so a connection can be built.
        LoggerSingleton.Instance.AddMessage($"Unable to create miter for edge {edge.UniqueIdentifier:B}, create default connection", LoggerPriority.Exception);

        return CreateNotchMachinings(edgeNodeOffset, direction, neighbourProfileConnectionSides, axisWidthExtensions, profileMachinings);
    }

    //Hier is het niet eerst zeker wat er op elkaar uit komt. het is gebasseerd op gelijk maken van de uiteindes.
    private Vector2 CreateNotchMachiningsBottomProfile(ProfileConnectionSide neighbourProfileConnectionSide, Vector2 nodePosition, Vector2 direction, Dictionary<SectionPerspective, float> axisWidthExtensions, ICollection<IProfileMachining> profileMachinings)
    {
        // Each sash end is the primary range maximum plus the width of the furthest compatibility
        // range on the same face; for example an interior maximum of 30 with a range 12 wide gives
        // 42, and both ends go to the two-value notch overload.
        var rangesPrimary = neighbourProfileConnectionSide[ProfileUsageType.Primary].Ranges;
        var rangesCompatibility = neighbourProfileConnectionSide[ProfileUsageType.CompatibilityFurthest].Ranges;

        var insideSash = rangesPrimary[SectionPerspective.Interior].Maximum + rangesCompatibility[SectionPerspective.Interior].Width();
        var outsideSash = rangesPrimary[SectionPerspective.Exterior].Maximum + rangesCompatibility[SectionPerspective.Exterior].Width();

        return CreateNotchMachinings(nodePosition, direction, insideSash, outsideSash, axisWidthExtensions, profileMachinings);
    }

    /// <summary>
    /// Retrieves the insertion that is common between the edge and the neighbour.
    /// </summary>
    private static Surface CommonInsertion(Edge edge, Edge neighbour)
    {
        // Determining the insertion type of the miter
        if (edge.SurfaceSide1 != null && neighbour.GetSurfaceSideNumber(edge.SurfaceSide1) != 0)
            return edge.SurfaceSide1;

        // Surface side 1 wins when both sides qualify; a side counts when the neighbour reports a
        // non-zero side number for it.
        if (edge.SurfaceSide2 != null && neighbour.GetSurfaceSideNumber(edge.SurfaceSide2) != 0)
            return edge.SurfaceSide2;

        // Null when the neighbour reports neither surface of the edge.
        return null;
    }


    /// <summary>
    /// Turns the direction a quarter turn in the plane by crossing it with the Z axis: for (1,0),
    /// side 2 gives (1,0,0)×(0,0,1) = (0,-1) and side 1 gives (0,1); a unit input yields a unit
    /// result, and any side other than 1 or 2 throws.
    /// </summary>
    private static Vector2 GetMiterDirection(Vector2 direction, byte miterSide)
    {
        var miterDirection = miterSide switch
        {
            1 => -Vector3.Cross(new Vector3(direction, 0), Vector3.UnitZ),
            2 => Vector3.Cross(new Vector3(direction, 0), Vector3.UnitZ),
            _ => throw new ArgumentOutOfRangeException(nameof(miterSide), miterSide, null)
        };

        return new Vector2(miterDirection.X, miterDirection.Y);
    }

    /// <summary>
    /// Returns an empty map unless the edge is a double casement; then it takes the section side of
    /// the first neighbour relation on the connected side, and First throws if no relation has that
    /// side.
    /// </summary>
    private static Dictionary<SectionPerspective, float> GetAxisWidthExtensions(ProfileConnectionSide neighbourProfileConnectionSide, IReadOnlyList<EdgeSectionRelation> neighbourEdgeSectionRelations, bool edgeIsDoubleCasement)
    {
        var axisWidthExtensions = new Dictionary<SectionPerspective, float>();

        if (edgeIsDoubleCasement)
        {
            var relatedSectionSide = neighbourEdgeSectionRelations.First(relation => relation.RelatedInstanceSide == neighbourProfileConnectionSide.RelatedInstanceSide).RelatedSectionSide;
            var sectionSideWidths = relatedSectionSide;
            var insideWidths = sectionSideWidths[SectionPerspective.Interior];
            var outsideWidths = sectionSideWidths[SectionPerspective.Exterior];

            // Each extension is insertion width plus distance width on that face; both keys go
            // once into a fresh map, so Add cannot collide.
            axisWidthExtensions.Add(SectionPerspective.Interior, insideWidths.InsertionWidth + insideWidths.DistWidth);
            axisWidthExtensions.Add(SectionPerspective.Exterior, outsideWidths.InsertionWidth + outsideWidths.DistWidth);
        }

        return axisWidthExtensions;
    }

    /// <summary>
    /// Bepaald het profiletype van een section
    /// </summary>
    private static ProfileType GetProfileType(Section section)
    {
        // A bottom profile marker takes precedence over a door on either side, so a door section
        // with a bottom profile is a BottomTransom.
        if (section.BottomProfile != 0)
            return ProfileType.BottomTransom;

        if (section.Side1.Sashtype == DatabaseSashType.Door || section.Side2.Sashtype == DatabaseSashType.Door)
            return ProfileType.Frame;

        return ProfileType.Standard;
    }

    /// <summary>
    /// Moves the node along the outward direction by the minimum of the neighbour's combined
    /// primary range: with node (0,0), outward direction (0,-1) and minimum 15 the result is
    /// (0,-15), while a negative minimum pulls the end back toward the edge.
    /// </summary>
    private Vector2 CreateExpandedLocation(Vector2 location, Vector2 direction, ProfileConnectionSide neighbourProfileConnectionSide)
    {
        var combinedRange = neighbourProfileConnectionSide.GetCombinedRange(ProfileUsageTypeTarget);

        return location + direction * (combinedRange.Minimum * 1f);
    }


    /// <inheritdoc />
    public override ProfileConnection CreateStartConnection(FieldAbsolutes fieldAbsolutes, Edge connectionItem)
    {
        // Both arguments are checked up front because the direction and resolver calls dereference
        // them at once.
        if (fieldAbsolutes is null)
        {
            throw new ArgumentNullException(nameof(fieldAbsolutes));
        }

        if (connectionItem is null)
        {
            throw new ArgumentNullException(nameof(connectionItem));
        }

        // The start-to-end direction is negated so it points away from the edge at the start node;
        // the resolver uses it for every offset, and the connection keeps it.
        var direction = fieldAbsolutes.GetDirectionNormalized(connectionItem.StartNode, connectionItem.EndNode) * -1f;

        // The resolver appends machinings to this list, so each connection needs its own list,
        // created before the call and wrapped into the result afterwards.
        var profileMachinings = new List<IProfileMachining>();
        var connectionVector2 = GetNodePosition(fieldAbsolutes, connectionItem, connectionItem.StartNode, direction, profileMachinings);

        return new ProfileConnection(new LocationSnapshot(connectionItem.StartNode, connectionVector2), direction, profileMachinings);
    }

    /// <inheritdoc />
    public override ProfileConnection CreateEndConnection(FieldAbsolutes fieldAbsolutes, Edge connectionItem)
    {
        if (fieldAbsolutes is null)
        {
            throw new ArgumentNullException(nameof(fieldAbsolutes));
        }

        if (connectionItem is null)
        {
            throw new ArgumentNullException(nameof(connectionItem));
        }
        
        // Multiplying by 1 keeps the start-to-end direction, which already points outward at the
        // end node.
        var direction = fieldAbsolutes.GetDirectionNormalized(connectionItem.StartNode, connectionItem.EndNode) * 1f;

        var profileMachinings = new List<IProfileMachining>();
        var connectionVector2 = GetNodePosition(fieldAbsolutes, connectionItem, connectionItem.EndNode, direction, profileMachinings);

        return new ProfileConnection(new LocationSnapshot(connectionItem.EndNode, connectionVector2), direction, profileMachinings);
    }
}
