/*
 * Computes where an insertion profile starts and ends along its edge, following the suite's plate
 * connection rules for the item's sash. Each connection method builds a direction pointing out of
 * the end being placed and calls GetNodePosition. That method finds neighbouring surface items
 * touching the point and reads the suite's TPlate and LockingPlate connections that match the
 * insertion type. It turns those connections into cut, extend and reduce flags, while a crossing
 * support profile overrides the cut. The chosen point, the end's origin and the direction become a
 * ProfileConnection, along with any machinings gathered on the way.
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
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.Miter;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories
{
    public sealed class InsertionProfileConnectionFactory : ProfileConnectionFactory<SurfaceItem<EdgeSectionRelation>>
    {
        /// <summary>
        /// All surface items, scanned on every call to find items that share an endpoint with the
        /// end being placed.
        /// </summary>
        private readonly SurfaceItemContainer<EdgeSectionRelation> _surfaceItems;

        public InsertionProfileConnectionFactory(Construction construction, SurfaceItemContainer<EdgeSectionRelation> surfaceItems)
        {
            Construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _surfaceItems = surfaceItems ?? throw new ArgumentNullException(nameof(surfaceItems));
        }

        /// <summary>
        ///     Gets the construction.
        /// </summary>
        /// <value>
        ///     The construction.
        /// </value>
        public override Construction Construction { get; }

        /// <summary>
        ///     Gets the section perspective target.
        /// </summary>
        /// <value>
        ///     The section perspective target.
        /// </value>
        public override SectionPerspective? SectionPerspectiveTarget => null;

        /// <summary>
        ///     Gets the profile usage type target.
        /// </summary>
        /// <value>
        ///     The profile usage type target.
        /// </value>
        public override ProfileUsageType ProfileUsageTypeTarget => ProfileUsageType.Insertion;

        /// <summary>
        /// The outcome depends on the suite's connection rules for the sash's insertion type;
        /// direction points outward at this end, so expanding lengthens the profile and reducing
        /// shortens it.
        /// </summary>
        private Vector2 GetNodePosition(SurfaceItem<EdgeSectionRelation> surfaceItem, Vector2 surfaceItemPosition, Vector2 direction, ICollection<IProfileMachining> profileMachinings)
        {
            Alignment edgeAlignment = AlignmentUtils.GetAlignment(surfaceItem.Parameter.Edge);

            // Other items with an endpoint within AlmostEqual tolerance of this end; the item
            // itself is excluded by reference.
            List<EdgeSectionRelation> neighbouredSnappedItems = _surfaceItems
                .Where(currentSurfaceItem => currentSurfaceItem != surfaceItem &&
                                             (currentSurfaceItem.Start.Absolute.AlmostEqual(surfaceItemPosition) || currentSurfaceItem.End.Absolute.AlmostEqual(surfaceItemPosition)))
                .Select(currentSurfaceItem => currentSurfaceItem.Parameter).ToList();

            List<EdgeSectionRelation> snappedCrossingEdgeRelations = neighbouredSnappedItems.Where(neighbour => AlignmentUtils.GetAlignment(neighbour.Edge) != edgeAlignment).ToList();
            List<EdgeSectionRelation> snappedAxisEdgeRelations = neighbouredSnappedItems.Where(neighbour => AlignmentUtils.GetAlignment(neighbour.Edge) == edgeAlignment).ToList();

            // No crossing neighbour at this end means nothing to join, so the point is kept.
            if (snappedCrossingEdgeRelations.Count == 0)
            {
                return surfaceItemPosition;
            }

            // A vertical profile continuing into another vertical item keeps its point.
            if (snappedAxisEdgeRelations.Count > 0 && edgeAlignment == Alignment.Vertical)
            {
                return surfaceItemPosition;
            }

            GetRelatedProfileConnectionSides(surfaceItem.Parameter, snappedCrossingEdgeRelations, out ProfileConnectionSide frontSide, out ProfileConnectionSide rearSide);

            // The insertion type is derived from the sash type of the section side related to this
            // item.
            InsertionType insertionType = GetInsertionType(surfaceItem.Parameter.RelatedSectionSide.Sashtype);

            // Only plate connections of the same insertion type drive the decision; the pattern
            // "is TPlate or LockingPlate" binds tighter than &&, so both plate kinds are filtered
            // by insertion type.
            List<Connection> conditionalConnections = Construction.ElevationGridPayload.SystemContainer.Suite.Item
                .Connections.Where(connection => connection.InsertionType == insertionType && connection.ProfileType is ProfileType.TPlate or ProfileType.LockingPlate).ToList();

            bool shouldCutVertical = false;
            bool shouldExtendHorizontal = false;
            bool shouldReduceHorizontal = false;
            // Every kept connection already matches insertionType, so this is true when
            // insertionType is Internal, and also when no connection was found, since All is true
            // on an empty list.
            bool hasInternalType = conditionalConnections.All(connection => connection.InsertionType == InsertionType.Internal);

            // Flags accumulate across all connections: one Cut connection is enough to request a
            // cut, and LeftToRight and RightToLeft can both end up set.
            foreach (Connection connection in conditionalConnections)
            {
                if (connection.ConnectionType == ConnectionType.Cut)
                {
                    shouldCutVertical = true;
                }

                if (connection.PassingOrientation == PassingOrientation.LeftToRight)
                {
                    shouldExtendHorizontal = true;
                }

                if (connection.PassingOrientation == PassingOrientation.RightToLeft)
                {
                    shouldReduceHorizontal = true;
                }
            }

            // Any crossing neighbour whose section is a support profile cancels the cut; for
            // vertical edges it then selects extension by the shared axis in the switch.
            bool hasSource = snappedCrossingEdgeRelations.Select(edgeRelation => edgeRelation.Edge.GetPayload<SectionGridPayload>()).Any(payload => payload.IsProfileCategory(TypeOfProfile.SupportProfile));
            if (hasSource)
            {
                shouldCutVertical = false;
            }

            if (shouldCutVertical)
            {
                // The base class builds the cut from the crossing members' front and rear sides,
                // using the machinings list passed in.
                return CreateCutMachinings(surfaceItemPosition, direction, surfaceItem.NormalToCenter, frontSide, rearSide, profileMachinings);
            }

            // Cases are tried in order: the support profile case wins for vertical edges, and when
            // both passing orientations are set, the extend case is reached before the reduce
            // case.
            switch (edgeAlignment)
            {
                case Alignment.Vertical when hasSource:
                    // Extends by the rear side's SharedAxis for the insertion usage, e.g. end (0,
                    // 2000), direction (0, 1) and SharedAxis 30 give (0, 2030).
                    return CreateExpandedLocation(surfaceItemPosition, direction, rearSide[ProfileUsageTypeTarget].SharedAxis);
                case Alignment.Vertical when shouldExtendHorizontal:
                {
                    if (snappedAxisEdgeRelations.Count <= 0)
                    {
                        return surfaceItemPosition;
                    }

                    return CreateExpandedLocation(surfaceItemPosition, direction, 0.0f);
                }
                case Alignment.Vertical when shouldReduceHorizontal:
                    // Shortens by the maximum of the rear side's combined range for insertion, so
                    // the profile stops that far before the crossing point.
                    return CreateReducedLocation(surfaceItemPosition, direction, rearSide.GetCombinedRange(ProfileUsageTypeTarget).Maximum);
                case Alignment.Horizontal when shouldExtendHorizontal:
                {
                    if (!hasInternalType)
                    {
                        // For non-internal insertion, a left-to-right horizontal profile is pulled
                        // back by the combined range's minimum, e.g. Minimum 12 at (500, 0) with
                        // direction (1, 0) gives (488, 0).
                        return CreateReducedLocation(surfaceItemPosition, direction, rearSide.GetCombinedRange(ProfileUsageTypeTarget).Minimum);
                    }

                    return surfaceItemPosition;
                }
                case Alignment.Horizontal when shouldReduceHorizontal:
                {
                    if (!hasInternalType)
                    {
                        // Expanding by zero leaves the point where it is.
                        return CreateExpandedLocation(surfaceItemPosition, direction, 0.0f);
                    }

                    return surfaceItemPosition;
                }
                // Vertical or horizontal edges with no matching flag keep their point unchanged.
                case Alignment.Vertical:
                case Alignment.Horizontal:
                    return surfaceItemPosition;
                default:
                    throw new ArgumentOutOfRangeException(nameof(edgeAlignment), edgeAlignment, null);
            }
        }

        /// <summary>
        /// Adds width times direction, moving the point outward past this end.
        /// </summary>
        private static Vector2 CreateExpandedLocation(Vector2 location, Vector2 direction, float maxUnCommonWidth)
        {
            return location + direction * maxUnCommonWidth;
        }

        /// <summary>
        /// Subtracts width times direction, moving the point back toward the item's interior.
        /// </summary>
        private static Vector2 CreateReducedLocation(Vector2 location, Vector2 direction, float maxUnCommonWidth)
        {
            return location - direction * maxUnCommonWidth;
        }

        /// <summary>
        ///     Creates the start connection.
        /// </summary>
        /// <param name="fieldAbsolutes">The field absolutes.</param>
        /// <param name="connectionItem"></param>
        /// <returns>
        ///     A new start connection instance.
        /// </returns>
        public override ProfileConnection CreateStartConnection(FieldAbsolutes fieldAbsolutes, SurfaceItem<EdgeSectionRelation> connectionItem)
        {
            _ = fieldAbsolutes ?? throw new ArgumentNullException(nameof(fieldAbsolutes));
            _ = connectionItem ?? throw new ArgumentNullException(nameof(connectionItem));

            Edge edge = connectionItem.Parameter.Edge;
            // The edge direction is reversed so that it points out of the start node.
            Vector2 altDirection = fieldAbsolutes.GetDirectionNormalized(edge.StartNode, edge.EndNode) * -1.0f;

            List<IProfileMachining> profileMachinings = [];
            // The same list given to GetNodePosition becomes the connection's machinings.
            Vector2 position = GetNodePosition(connectionItem, connectionItem.Start.Absolute, altDirection, profileMachinings);
            return new ProfileConnection(new LocationSnapshot(connectionItem.Start.Origin, position), altDirection, profileMachinings);
        }

        /// <summary>
        ///     Creates the end connection.
        /// </summary>
        /// <param name="fieldAbsolutes">The field absolutes.</param>
        /// <param name="connectionItem"></param>
        /// <returns>
        ///     A new end connection instance.
        /// </returns>
        public override ProfileConnection CreateEndConnection(FieldAbsolutes fieldAbsolutes, SurfaceItem<EdgeSectionRelation> connectionItem)
        {
            _ = fieldAbsolutes ?? throw new ArgumentNullException(nameof(fieldAbsolutes));
            _ = connectionItem ?? throw new ArgumentNullException(nameof(connectionItem));

            Edge edge = connectionItem.Parameter.Edge;
            // Multiplying by 1.0f keeps the edge direction, which already points out of the end
            // node.
            Vector2 altDirection = fieldAbsolutes.GetDirectionNormalized(edge.StartNode, edge.EndNode) * 1.0f;

            List<IProfileMachining> profileMachinings = [];
            // Here the end point is the one matched against neighbouring items.
            Vector2 position = GetNodePosition(connectionItem, connectionItem.End.Absolute, altDirection, profileMachinings);
            return new ProfileConnection(new LocationSnapshot(connectionItem.End.Origin, position), altDirection, profileMachinings);
        }
    }
}
