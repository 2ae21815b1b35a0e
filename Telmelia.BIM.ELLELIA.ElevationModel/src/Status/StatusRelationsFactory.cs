using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Status
{
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class StatusRelationsFactory
    {
        private readonly IReadableGrid _grid;

        public StatusRelationsFactory(IReadableGrid grid)
        {
            _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        }

        public StatusRelations CreateNew()
        {
            return CreateUpdated(StatusRelations.Empty);
        }

        /// <summary>
        /// Creates an update on <see cref="StatusRelations"/> according to the current grid.
        /// This method uses <see cref="ConstructionModel.Core.IUniqueIdentifiable.UniqueIdentifier"/> to determine the status data.
        /// </summary>
        /// <param name="statusRelations">The previous status relations.</param>
        /// <returns>The updated instance.</returns>
        public StatusRelations CreateUpdated(StatusRelations statusRelations)
        {
            if (statusRelations == null)
            {
                throw new ArgumentNullException(nameof(statusRelations));
            }

            Dictionary<Guid, IReadOnlyCollection<Guid>> statusIds = new Dictionary<Guid, IReadOnlyCollection<Guid>>();
            Dictionary<Guid, Guid> elementIds = new Dictionary<Guid, Guid>();
            foreach (IReadableGridElement element in _grid.Elements)
            {
                // Check if the element has already been determined
                if (elementIds.ContainsKey(element.UniqueIdentifier))
                {
                    continue;
                }

                // Use GridElement.UniqueIdentifier to determine the status id for all element ids
                List<Guid> relatedElementIds = GetElementIdsDistinct(element);

                // Try to find a previously used status id based on the given element ids
                Guid statusId = GetUsedStatusId(statusRelations, relatedElementIds) ?? Guid.NewGuid();
                foreach (Guid elementId in relatedElementIds)
                {
                    // An element id that ends up in two groups keeps the status id of the
                    // group that reached it first.
                    if (!elementIds.ContainsKey(elementId))
                    {
                        elementIds.Add(elementId, statusId);
                    }
                }

                // An empty group, such as a surface that has a non-frame edge, still gets a status
                // id with no elements.
                statusIds.Add(statusId, relatedElementIds);
            }

            return new StatusRelations(elementIds, statusIds);
        }

        private static Guid? GetUsedStatusId(StatusRelations statusRelations, IReadOnlyCollection<Guid> elementIds)
        {
            Guid? usedStatusId = null;
            foreach (Guid elementId in elementIds)
            {
                if (!statusRelations.ElementIds.TryGetValue(elementId, out Guid statusId))
                {
                    continue;
                }

                if (usedStatusId == null)
                {
                    usedStatusId = statusId;
                }
                else if (usedStatusId != statusId)
                {
                    // Element ids that came from different earlier statuses mean the groups were
                    // merged, so no previous id fits.
                    usedStatusId = null;
                    break;
                }
            }

            if (usedStatusId == null)
            {
                return null;
            }

            // Check if the original relation contained the exact same amount of elements.
            // This way we basically detect what elements have been removed and thus have
            // to recreate a new status for all elements.
            if (!statusRelations.StatusIds.TryGetValue((Guid)usedStatusId, out IReadOnlyCollection<Guid>? statusIds))
            {
                return null;
            }

            // Only the sizes are compared: a group that kept the same count while swapping members
            // keeps its id.
            if (statusIds.Count != elementIds.Count)
            {
                return null;
            }

            return usedStatusId;
        }

        private List<Guid> GetElementIdsDistinct(IReadableGridElement element)
        {
            if (element is Surface surface)
            {
                return GetElementIds(surface).Distinct().ToList();
            }

            if (element is Edge edge)
            {
                return GetElementIds(edge).Distinct().ToList();
            }

            throw new ArgumentOutOfRangeException(nameof(element), element, null);
        }

        /// <summary>
        /// Gets the <see cref="ConstructionModel.Core.IReadableGridElement.UniqueIdentifier"/>s for an <see cref="Edge"/>.
        /// This FF is linked to the complete profile line and therefor also to the opposite <see cref="Edge"/>.
        /// </summary>
        /// <param name="edge">The edge from which to determine the ids.</param>
        /// <returns>Multiple <see cref="ConstructionModel.Core.IReadableGridElement.UniqueIdentifier"/>s.</returns>
        private IEnumerable<Guid> GetElementIds(Edge edge)
        {
            SectionGridPayload payload = edge.GetPayload<SectionGridPayload>();
            TypeOfProfile profileCategory = payload.GetProfileCategory();
            switch (profileCategory)
            {
                case TypeOfProfile.Frame:
                    Alignment alignment = AlignmentUtils.GetAlignment(edge);
                    // A frame edge is grouped with every frame edge on the same line, so the whole
                    // profile line shares one status.
                    IEnumerable<Edge> edgesInLine = RelationFinder.GetEdgesInLine(_grid, edge.StartNode, alignment);
                    IEnumerable<Edge> framesInLine = edgesInLine.Where(item => IsProfileCategory(item, profileCategory));
                    foreach (Edge item in framesInLine)
                    {
                        yield return item.UniqueIdentifier;
                    }

                    break;
                default:

                    Surface[] surfaces = new[] { edge.SurfaceSide1, edge.SurfaceSide2 };

                    // If the mullions are present they are always linked with Mullion ids
                    if (profileCategory == TypeOfProfile.Transom)
                    {
                        foreach (Surface surface in surfaces.Where(item => item != null))
                        {
                            bool containsMullion = surface.Edges.Any(item => IsProfileCategory(item, TypeOfProfile.Mullion));
                            if (containsMullion)
                            {
                                // A transom next to a surface with a mullion gives an empty group.
                                // Those elements are covered by the mullion's group instead.
                                yield break;
                            }
                        }
                    }

                    // Walk over all surfaces
                    foreach (Surface surface in surfaces.Where(item => item != null))
                    {
                        // Yield the non-frame edges
                        foreach (Edge item in surface.Edges.Where(surfaceEdge => !IsProfileCategory(surfaceEdge, TypeOfProfile.Frame)))
                        {
                            yield return item.UniqueIdentifier;
                        }

                        // Yield the surface
                        yield return surface.UniqueIdentifier;
                    }

                    break;
            }
        }

        private static IEnumerable<Guid> GetElementIds(Surface surface)
        {
            // Despite the name, this is true only when every edge is a frame, so a surface is
            // grouped on its own only inside a pane with frames alone.
            bool containsOnlyFrames = surface.Edges.All(edge => IsProfileCategory(edge, TypeOfProfile.Frame));
            if (containsOnlyFrames)
            {
                yield return surface.UniqueIdentifier;
            }
        }

        private static bool IsProfileCategory(Edge edge, TypeOfProfile profileCategory)
        {
            SectionGridPayload payload = edge.GetPayload<SectionGridPayload>();
            return payload.IsProfileCategory(profileCategory);
        }
    }
}
