/*
 * Decides whether a sash type can be used for a set of insertion surfaces. For every edge of every
 * surface, it asks the suite which frame profiles fit that edge. Each surface then needs at least
 * one profile that all its edges share. An empty set of insertions is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public static class SashTypeHelper
    {
        public static bool IsSashTypePossibleForInsertions(
            Suite suite,
            IReadOnlyList<Surface> insertions,
            DatabaseSashType sashType
        )
        {
            if (suite == null)
                throw new ArgumentNullException(nameof(suite));
            if (insertions == null)
                throw new ArgumentNullException(nameof(insertions));

            if (insertions.Count == 0)
                return false;

            foreach (var insertionSurface in insertions)
            {
                var existingProfiles = new List<HashSet<int>>();

                foreach (var edge in insertionSurface.Edges)
                {
                    var edgePayload = edge.TypifyPayload<SectionGridPayload>(true) ?? throw new
                                          InvalidOperationException(nameof(IsSashTypePossibleForInsertions));
                    // The insertion side is 1 or 2 on the edge. 3 - insertionSide picks the
                    // opposite side, so 1 maps to 2 and 2 maps to 1.
                    var insertionSide = edge.GetSurfaceSideNumber(insertionSurface);
                    var referenceSurface = insertionSide == 1 ? edge.SurfaceSide2 : edge.SurfaceSide1;

                    // A neighbour that is also being inserted is assumed to get the same sash
                    // type. Otherwise, the sash type already on the opposite side of the section
                    // is used.
                    var referenceSashType = referenceSurface != null && insertions.Contains(referenceSurface) ?
                        sashType
                        : edgePayload.SectionInstance.InstanceSide(3 - insertionSide).Sashtype;

                    // Sash types are passed in side order, so the candidate sash type always lands
                    // on the insertion side.
                    var variationsForSashType = suite.GetSections(
                        AlignmentUtils.GetAlignment(edge),
                        insertionSide == 1 ? sashType : referenceSashType,
                        insertionSide == 2 ? sashType : referenceSashType,
                        edgePayload.SectionInstance.Side1.Filling,
                        edgePayload.SectionInstance.Side2.Filling
                    );

                    // If the edge has no frame sections, the sash type cannot work there, so the
                    // whole check fails at once.
                    if (!variationsForSashType.TryGetValue(TypeOfProfile.Frame, out var possibleSections))
                        return false;

                    var possibleProfilesForSashType = possibleSections.Select(
                            sectionInstance => sectionInstance.InstanceSide(insertionSide).Profile
                        )
                        .ToHashSet();

                    existingProfiles.Add(possibleProfilesForSashType);
                }

                // Only profiles offered on every edge of this surface remain. For example, edges
                // allowing {1,2} and {2,3} leave {2}, while {1} and {3} leave nothing and reject
                // the sash type.
                var profiles = existingProfiles.IntersectMany();

                if (profiles.Count == 0)
                    return false;
            }

            return true;
        }
    }
}
