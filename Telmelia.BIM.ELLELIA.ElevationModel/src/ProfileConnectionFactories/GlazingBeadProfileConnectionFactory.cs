/*
 * Computes where a glazing bead profile starts and ends along its edge. Each connection method
 * first builds a direction pointing out of the end being placed. GetNodePosition then finds other
 * surface items in the shared container that touch that end point. Depending on those neighbours
 * and the suite material, it keeps the point, hands off to the base class cut machining, or shifts
 * the point by a rear-side range. The resulting position, the end's origin and the direction are
 * wrapped in a ProfileConnection, together with the machinings list that was passed through the
 * lookup.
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
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileMachinings;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories
{
    public sealed class GlazingBeadProfileConnectionFactory : ProfileConnectionFactory<SurfaceItem<EdgeSectionRelation>>
    {
        /// <summary>
        /// Every surface item of the surface, scanned on each call for items whose start or end
        /// coincides with the end being placed.
        /// </summary>
        private readonly SurfaceItemContainer<EdgeSectionRelation> _surfaceItems;
        /// <summary>
        /// Reported as SectionPerspectiveTarget and also used as the key for the rear side's range
        /// when a vertical bead is shortened; unlike the other arguments it is stored without a
        /// null check.
        /// </summary>
        private readonly SectionPerspective _glazingBeadPerspective;

        public GlazingBeadProfileConnectionFactory(Construction construction, SurfaceItemContainer<EdgeSectionRelation> surfaceItems, SectionPerspective glazingBeadPerspective)
        {
            Construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _surfaceItems = surfaceItems ?? throw new ArgumentNullException(nameof(surfaceItems));
            _glazingBeadPerspective = glazingBeadPerspective;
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
        public override SectionPerspective? SectionPerspectiveTarget => _glazingBeadPerspective;

        /// <summary>
        ///     Gets the profile usage type target.
        /// </summary>
        /// <value>
        ///     The profile usage type target.
        /// </value>
        public override ProfileUsageType ProfileUsageTypeTarget => ProfileUsageType.GlazingBead;

        /// <summary>
        /// Returns the adjusted point for one end of the item; direction points away from the
        /// item's interior at that end, so adding along it lengthens the bead and subtracting
        /// shortens it.
        /// </summary>
        private Vector2 GetNodePosition(SurfaceItem<EdgeSectionRelation> surfaceItem, Vector2 surfaceItemPosition, Vector2 direction, ICollection<IProfileMachining> profileMachinings)
        {
            Alignment edgeAlignment = AlignmentUtils.GetAlignment(surfaceItem.Parameter.Edge);

            // Neighbours are other items with an endpoint within AlmostEqual tolerance of this
            // end; the item itself is excluded by reference, so its own endpoint never counts.
            List<EdgeSectionRelation> neighbouredSnappedItems = _surfaceItems
                .Where(currentSurfaceItem => currentSurfaceItem != surfaceItem &&
                                             (currentSurfaceItem.Start.Absolute.AlmostEqual(surfaceItemPosition) || currentSurfaceItem.End.Absolute.AlmostEqual(surfaceItemPosition)))
                .Select(currentSurfaceItem => currentSurfaceItem.Parameter).ToList();

            // Neighbours are split into those whose edge runs across this edge and those running
            // along the same axis.
            List<EdgeSectionRelation> snappedCrossingEdgeRelations = neighbouredSnappedItems.Where(neighbour => AlignmentUtils.GetAlignment(neighbour.Edge) != edgeAlignment).ToList();
            List<EdgeSectionRelation> snappedAxisEdgeRelations = neighbouredSnappedItems.Where(neighbour => AlignmentUtils.GetAlignment(neighbour.Edge) == edgeAlignment).ToList();

            // With nothing crossing at this end there is nothing to butt against, so the point is
            // kept.
            if (snappedCrossingEdgeRelations.Count == 0)
            {
                return surfaceItemPosition;
            }

            // A vertical bead that continues into another vertical item at this end keeps its
            // point; horizontal beads get no such exemption.
            if (snappedAxisEdgeRelations.Count > 0 && edgeAlignment == Alignment.Vertical)
            {
                return surfaceItemPosition;
            }

            GetRelatedProfileConnectionSides(surfaceItem.Parameter, snappedCrossingEdgeRelations, out ProfileConnectionSide frontSide, out ProfileConnectionSide rearSide);

            // Aluminium and steel series suites take the non-cut path; every other material value
            // goes to the cut path.
            bool shouldCut = Construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Material switch
            {
                LogiKalMaterialType.SeriesAlu or LogiKalMaterialType.SeriesSteel => false,
                _ => true
            };

            if (shouldCut)
            {
                // The base class builds the cut from the front and rear sides of the crossing
                // members, using the machinings list passed in.
                return CreateCutMachinings(surfaceItemPosition, direction, surfaceItem.NormalToCenter, frontSide, rearSide, profileMachinings);
            }

            // Without a cut, a vertical bead is pulled back by the rear side's maximum range for
            // the glazing bead usage and perspective, e.g. point (0, 1000), direction (0, 1) and
            // Maximum 20 give (0, 980); a horizontal bead is expanded by zero and so stays put.
            return edgeAlignment switch
            {
                Alignment.Vertical => CreateReducedLocation(surfaceItemPosition, direction, rearSide[ProfileUsageTypeTarget].Ranges[_glazingBeadPerspective].Maximum),
                Alignment.Horizontal => CreateExpandedLocation(surfaceItemPosition, direction, 0.0f),
                _ => throw new ArgumentOutOfRangeException(nameof(edgeAlignment), edgeAlignment, null)
            };
        }

        /// <summary>
        /// Moves the point along direction by the width; with a unit direction, (100, 0) + (1, 0) *
        /// 15 gives (115, 0).
        /// </summary>
        private static Vector2 CreateExpandedLocation(Vector2 location, Vector2 direction, float maxUnCommonWidth)
        {
            return location + direction * maxUnCommonWidth;
        }

        /// <summary>
        /// Subtracts instead of adding, so the point moves back toward the item's interior.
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
            // The edge direction is reversed so that it points out of the start node, away from
            // the rest of the edge.
            Vector2 altDirection = fieldAbsolutes.GetDirectionNormalized(edge.StartNode, edge.EndNode) * -1.0f;

            List<IProfileMachining> profileMachinings = [];
            // The same list given to GetNodePosition becomes the connection's machinings, so
            // anything the cut path adds ends up on the connection.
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
            // Here the end point, not the start point, is matched against neighbours.
            Vector2 position = GetNodePosition(connectionItem, connectionItem.End.Absolute, altDirection, profileMachinings);
            return new ProfileConnection(new LocationSnapshot(connectionItem.End.Origin, position), altDirection, profileMachinings);
        }
    }
}
