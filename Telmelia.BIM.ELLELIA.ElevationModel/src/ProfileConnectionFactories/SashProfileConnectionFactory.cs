/*
 * Computes where a sash profile's start and end sit at the nodes of a surface.
 * CreateStartConnection and CreateEndConnection take the edge's normalized direction from the
 * field absolutes, reverse it for the start, and pass the endpoint to GetNodePosition. That method
 * checks the stored surface items for others meeting at the same point and checks the
 * construction's suite connections. It then keeps the point, moves it along the direction, or
 * hands off to the inherited cut handling, which can add machinings. The point is returned with
 * its origin and those machinings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.Miter;
using Telmelia.BIM.ELLELIA.Database.Translation.Languages;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.Shared.Math;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories
{
    public sealed class SashProfileConnectionFactory : ProfileConnectionFactory<SurfaceItem<EdgeSectionRelation>>
    {
        #region Fields

        /// <summary>
        /// Holds the surface items that GetNodePosition searches for items sharing an endpoint with
        /// the one being placed.
        /// </summary>
        private readonly SurfaceItemContainer<EdgeSectionRelation> _surfaceItems;

        #endregion

        #region Constructors and Destructors

        /// <exception cref="ArgumentNullException">
        ///     <paramref name="construction" /> or <paramref name="surfaceItems" /> is <see langword="null" />.
        /// </exception>
        public SashProfileConnectionFactory(Construction construction, SurfaceItemContainer<EdgeSectionRelation> surfaceItems)
        {
            Construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _surfaceItems = surfaceItems ?? throw new ArgumentNullException(nameof(surfaceItems));
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public override Construction Construction { get; }

        /// <inheritdoc />
        public override SectionPerspective? SectionPerspectiveTarget => null;

        /// <inheritdoc />
        public override ProfileUsageType ProfileUsageTypeTarget => ProfileUsageType.LockedSide;

        #endregion

        #region Methods

        /// <exception cref="ArgumentOutOfRangeException">
        ///     The alignment of the edge is not a defined <see cref="Alignment" /> value.
        /// </exception>
        private Vector2 GetNodePosition(SurfaceItem<EdgeSectionRelation> surfaceItem, Vector2 surfaceItemPosition, Vector2 direction,
            ICollection<IProfileMachining> profileMachinings)
        {
            // Any case not caught below returns the position unchanged, so the point moves only
            // when crossing neighbours exist and matching suite connections call for it.
            var edgeAlignment = AlignmentUtils.GetAlignment(surfaceItem.Parameter.Edge);

            // Neighbours are the other items whose start or end point lies almost on this
            // position. The reference check drops the item itself, and items touching this point
            // anywhere other than an endpoint are not found.
            var commonNeighbours = (from currentSurfaceItem in _surfaceItems
                                    where currentSurfaceItem != surfaceItem && (currentSurfaceItem.Start.Absolute.AlmostEqual(surfaceItemPosition) ||
                                                                                currentSurfaceItem.End.Absolute.AlmostEqual(surfaceItemPosition))
                                    select currentSurfaceItem.Parameter).ToList();

            // Opposites have a different alignment from this edge; identicals have the same one.
            var opposites = commonNeighbours.Where(neighbour => AlignmentUtils.GetAlignment(neighbour.Edge) != edgeAlignment).ToList();
            var identicals = commonNeighbours.Where(neighbour => AlignmentUtils.GetAlignment(neighbour.Edge) == edgeAlignment).ToList();

            // With no crossing neighbour at this point, there is nothing to fit against.
            if (opposites.Count == 0)
            {
                return surfaceItemPosition;
            }

            // A vertical edge that continues into another vertical item keeps its point, whatever
            // the crossing neighbours are.
            if (identicals.Count > 0 && edgeAlignment == Alignment.Vertical)
            {
                return surfaceItemPosition;
            }

            GetRelatedProfileConnectionSides(surfaceItem.Parameter, opposites, out var sideLeft, out var sideRight);

            // Only suite connections for this sash's insertion type and for MiddleI or Stack
            // profiles decide the adjustment. If none match, every flag below stays false and the
            // position comes back unchanged.
            var insertionType = GetInsertionType(surfaceItem.Parameter.RelatedSectionSide.Sashtype);
            var connections = (from connection in Construction.ElevationGridPayload.SystemContainer.Suite.Item.Connections
                               where
                                   connection.InsertionType == insertionType &&
                                   connection.ProfileType is ProfileType.MiddleI or ProfileType.Stack
                               select connection).ToList();

            var allCommon = connections.All(connection => connection.InsertionType == InsertionType.Common);
            var hasCut = false;
            var hasNotOpen = false;
            var hasOpen = false;
            // The flags only record whether any matching connection is a cut, inward or outward,
            // and several can be set at once. The checks below give a cut first priority, then
            // inward over outward.
            foreach (var connection in connections)
            {
                if (connection.ConnectionType == ConnectionType.Cut)
                {
                    hasCut = true;
                }

                if (connection.PassingOrientation == PassingOrientation.Inward)
                {
                    hasNotOpen = true;
                }

                if (connection.PassingOrientation == PassingOrientation.Outward)
                {
                    hasOpen = true;
                }
            }

            // A cut overrides the alignment rules and is the one path here that passes on the
            // machinings list; every other return leaves that list empty.
            if (hasCut)
            {
                return CreateCutMachinings(
                    surfaceItemPosition,
                    direction,
                    surfaceItem.NormalToCenter,
                    sideLeft,
                    sideRight,
                    profileMachinings);
            }

            switch (edgeAlignment)
            {
                case Alignment.Vertical:
                    if (hasNotOpen)
                    {
                        return identicals.Count <= 0 ? surfaceItemPosition : CreateExpandedLocation(surfaceItemPosition, direction, 0);
                    }

                    if (hasOpen)
                    {
                        // Outward on a vertical edge pulls the point back against the direction by
                        // the maximum of the right side's combined range for LockedSide, this
                        // factory's usage target.
                        return CreateReducedLocation(surfaceItemPosition, direction, sideRight.GetCombinedRange(ProfileUsageTypeTarget).Maximum);
                    }
                    break;

                case Alignment.Horizontal:
                    if (hasNotOpen)
                    {
                        // Inward on a horizontal edge keeps the point when every matching
                        // connection is of the common insertion type. Otherwise it pulls the point
                        // back by the right side's range minimum.
                        return allCommon
                            ? surfaceItemPosition
                            : CreateReducedLocation(surfaceItemPosition, direction, sideRight.GetCombinedRange(ProfileUsageTypeTarget).Minimum);
                    }

                    if (hasOpen)
                    {
                        return allCommon ? surfaceItemPosition : CreateExpandedLocation(surfaceItemPosition, direction, 0);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(edgeAlignment), edgeAlignment, null);
            }

            return surfaceItemPosition;
        }

        /// <summary>
        /// Moves the point along the direction by the width; with a width of 0 the result is the
        /// location itself.
        /// </summary>
        private static Vector2 CreateExpandedLocation(Vector2 location, Vector2 direction, float maxUnCommonWidth)
        {
            return location + (direction * (maxUnCommonWidth * 1));
        }

        /// <summary>
        /// Moves the point against the direction: location (100, 50), direction (0, 1) and width 20
        /// give (100, 30). The start passes the reversed edge direction, so at either end a
        /// reduction moves the point into the edge.
        /// </summary>
        private static Vector2 CreateReducedLocation(Vector2 location, Vector2 direction, float maxUnCommonWidth)
        {
            return location + (direction * (maxUnCommonWidth * -1));
        }

        /// <exception cref="ArgumentNullException">
        ///     <paramref name="fieldAbsolutes" /> or <paramref name="connectionItem" /> is <see langword="null" />.
        /// </exception>
        public override ProfileConnection CreateStartConnection(FieldAbsolutes fieldAbsolutes, SurfaceItem<EdgeSectionRelation> connectionItem)
        {
            if (fieldAbsolutes == null)
            {
                throw new ArgumentNullException(nameof(fieldAbsolutes));
            }

            if (connectionItem == null)
            {
                throw new ArgumentNullException(nameof(connectionItem));
            }

            var edge = connectionItem.Parameter.Edge;
            // Reverses the edge direction for the start, so a direction of (0, 1) becomes (0, -1)
            // here and points out past the start node.
            var perpendicularDirection = fieldAbsolutes.GetDirectionNormalized(edge.StartNode, edge.EndNode) * -1;

            // This list is filled only when GetNodePosition takes the cut path, and the same list
            // goes into the returned connection.
            var profileMachinings = new List<IProfileMachining>();
            var nodePosition = GetNodePosition(connectionItem, connectionItem.Start.Absolute, perpendicularDirection, profileMachinings);

            // The snapshot keeps the endpoint's origin next to the computed absolute position.
            return new ProfileConnection(new LocationSnapshot(connectionItem.Start.Origin, nodePosition), perpendicularDirection, profileMachinings);
        }

        /// <exception cref="ArgumentNullException">
        ///     <paramref name="fieldAbsolutes" /> or <paramref name="connectionItem" /> is <see langword="null" />.
        /// </exception>
        public override ProfileConnection CreateEndConnection(FieldAbsolutes fieldAbsolutes, SurfaceItem<EdgeSectionRelation> connectionItem)
        {
            if (fieldAbsolutes == null)
            {
                throw new ArgumentNullException(nameof(fieldAbsolutes));
            }

            if (connectionItem == null)
            {
                throw new ArgumentNullException(nameof(connectionItem));
            }

            var edge = connectionItem.Parameter.Edge;
            // Keeps the edge direction as is at the end, so it points out past the end node.
            var perpendicularDirection = fieldAbsolutes.GetDirectionNormalized(edge.StartNode, edge.EndNode) * 1;

            var profileMachinings = new List<IProfileMachining>();
            var nodePosition = GetNodePosition(connectionItem, connectionItem.End.Absolute, perpendicularDirection, profileMachinings);

            return new ProfileConnection(new LocationSnapshot(connectionItem.End.Origin, nodePosition), perpendicularDirection, profileMachinings);
        }

        #endregion
    }
}
