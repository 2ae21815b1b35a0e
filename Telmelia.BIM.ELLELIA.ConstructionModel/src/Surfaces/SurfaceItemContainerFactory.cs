/*
 * Turns one surface, or several surfaces, into a SurfaceItemContainer of their edges. Both public
 * entry points map each edge to the surface it came from and pass that map to
 * CreateFromEdgeRelations. That method orders the edges into an EdgeContour and averages its
 * vertices into a centre point. It then builds one SurfaceItem per edge, each with a normal turned
 * toward that centre and an EdgeSectionRelation as payload.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces
{
    public static class SurfaceItemContainerFactory
    {
        public static SurfaceItemContainer<EdgeSectionRelation> CreateFromInsertion(FieldAbsolutes constructionAbsolutes, Surface insertion)
        {
            if (insertion == null)
            {
                throw new ArgumentNullException(nameof(insertion));
            }

            // Every edge maps to the single surface; ToDictionary throws on a repeated edge key.
            var edgeRelations = insertion.Edges.ToDictionary(edge => edge, edge => insertion);

            return CreateFromEdgeRelations(constructionAbsolutes, edgeRelations);
        }

        public static SurfaceItemContainer<EdgeSectionRelation> CreateFromInsertions(FieldAbsolutes constructionAbsolutes, IReadOnlyCollection<Surface> insertions)
        {
            if (insertions == null)
            {
                throw new ArgumentNullException(nameof(insertions));
            }

            // Zero or one surface throws ArgumentException.
            switch (insertions.Count)
            {
                case <= 1:
                    throw new ArgumentException("Value must contain more than 1 entry.", nameof(insertions));
            }

            // Edges in the SharingEdges list are dropped, and every other edge is mapped to the
            // surface listing it. If two surfaces list the same edge outside that list,
            // Dictionary.Add throws ArgumentException.
            List<Edge> edges = insertions.SharingEdges();
            var edgeRelations = new Dictionary<Edge, Surface>();

            foreach (Surface insertion in insertions)
            {
                foreach (Edge e in insertion.Edges)
                {
                    if (!edges.Contains(e))
                    {
                        edgeRelations.Add(e, insertion);
                    }
                }
            }

            return CreateFromEdgeRelations(constructionAbsolutes, edgeRelations);
        }

        private static SurfaceItemContainer<EdgeSectionRelation> CreateFromEdgeRelations(FieldAbsolutes constructionAbsolutes, IReadOnlyDictionary<Edge, Surface> edgeRelations)
        {
            // The contour must report Valid before any geometry is computed.
            var edgePath = new EdgeContour(edgeRelations.Keys.ToList());

            if (!edgePath.Valid)
            {
                throw new InvalidOperationException("Invalid edge path.");
            }

            // The centre is the plain mean of the contour vertices, not an area centroid. All
            // items use it to orient their normals.
            Vector2 center = GetCentroid(edgePath.GetContourVectors(constructionAbsolutes).ToList());
            // Items follow EdgeContour's enumeration order. The container constructor throws if
            // fewer than three edges remain.
            return new SurfaceItemContainer<EdgeSectionRelation>(edgePath
                .Select(edge => CreateSurfaceItem(constructionAbsolutes, edgeRelations[edge], edge, center)).ToList());
        }

        private static SurfaceItem<EdgeSectionRelation> CreateSurfaceItem(FieldAbsolutes constructionAbsolutes, Surface insertion, Edge edge, Vector2 center)
        {
            var edgeSectionRelation = EdgeSectionRelation.CreateFromInsertion(insertion, edge);

            var normal = GetNormalCenter(constructionAbsolutes.GetDirection(edge.StartNode, edge.EndNode), constructionAbsolutes[edge.StartNode], center);
            return new SurfaceItem<EdgeSectionRelation>(new LocationSnapshot(edge.StartNode, constructionAbsolutes[edge.StartNode]),
                new LocationSnapshot(edge.EndNode, constructionAbsolutes[edge.EndNode]), normal, edgeSectionRelation);
        }

        private static Vector2 GetNormalCenter(Vector2 vector, Vector2 position, Vector2 centerPoint)
        {
            // Rotating direction (x, y) to (y, -x) gives one of the two perpendiculars, which is
            // kept if it points toward the centre and negated otherwise. For example, direction
            // (1,0) gives (0,-1); from (0,0) toward (5,5) the dot product is -5, so (0,1) is
            // returned. A dot product of exactly zero also negates.
            Vector2 normalizedNormal = Vector2.Normalize(new Vector2(vector.Y, -vector.X));
            return Vector2.Dot(normalizedNormal, centerPoint - position) > 0
                ? normalizedNormal
                : Vector2.Negate(normalizedNormal);
        }

        /// <summary>
        /// Returns the centroid of the points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>Returns the centroid.</returns>
        /// <exception cref="ArgumentNullException">points</exception>
        /// <exception cref="ArgumentException">points;Value cannot be an empty collection.</exception>
        private static Vector2 GetCentroid(IReadOnlyCollection<Vector2> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }

            if (points.Count == 0)
            {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(points));
            }

            // For example, (0,0), (10,0), (10,10) and (0,10) sum to (20,20), and dividing by 4
            // gives (5,5).
            float sumX = points.Sum(point => point.X);
            float sumY = points.Sum(point => point.Y);

            return new Vector2(sumX / points.Count, sumY / points.Count);
        }
    }
}
