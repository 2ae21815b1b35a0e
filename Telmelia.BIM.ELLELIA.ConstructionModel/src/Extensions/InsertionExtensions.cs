/*
 * Answers questions about insertion surfaces by walking their edges: which edges they share, which
 * sash profile they carry, and which sash, filling or bottom profiles a suite would allow for a
 * given sash type or filling. Each candidate query has a private helper. That helper collects
 * results from the relevant edges into buckets keyed by the sections' Favorite value. The public
 * method then visits the buckets by MathUtils.CountBits of that key, highest first, and keeps the
 * first occurrence of each profile, so higher-ranked profiles lead the result.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Extensions
{
    public static class InsertionExtensions
    {
        /// <summary>
        /// Hands each surface's Edges sequence to IntersectMany. A collection with fewer than two
        /// surfaces is rejected before that call.
        /// </summary>
        public static List<Edge> SharingEdges(this IReadOnlyCollection<Surface> insertions)
        {
            if (insertions == null)
            {
                throw new ArgumentNullException(nameof(insertions));
            }

            if (insertions.Count <= 1)
            {
                throw new ArgumentException($"Value must contain more than 1 entry.", nameof(insertions));
            }

            return insertions.Select(insertion => insertion.Edges).IntersectMany();
        }

        /// <summary>
        /// Reads the profile number on the insertion's own side of each edge whose payload is in
        /// the Sash category. The side is chosen per edge through GetSurfaceSideNumber, because the
        /// insertion may sit on side 1 of one edge and side 2 of another. UniqueOrDefault reduces
        /// those numbers to one nullable value.
        /// </summary>
        public static int? SashProfile(this Surface insertion)
        {
            if (insertion == null)
            {
                throw new ArgumentNullException(nameof(insertion));
            }

            return insertion.Edges
                .Select(edge => (edge, payload: edge.GetPayload<SectionGridPayload>()))
                .Where(item => item.payload.IsProfileCategory(TypeOfProfile.Sash))
                .Select(item => item.payload.SectionInstance.InstanceSide(item.edge.GetSurfaceSideNumber(insertion)))
                .Select(item => (int?)item.Profile)
                .UniqueOrDefault();
        }

        public static List<int> PossibleSashProfiles(this Surface insertion, Suite suite, SashType sashType)
        {
            if (insertion == null)
            {
                throw new ArgumentNullException(nameof(insertion));
            }

            if (suite == null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            var result = new List<int>();
            // Example: buckets scoring 2 with [3, 5] and scoring 1 with [5, 7] give [3, 5, 7].
            // Profile 5 keeps the place it got from the higher bucket. Buckets with equal scores
            // stay in dictionary enumeration order, since the sort is stable.
            foreach (var pair in PossibleSashProfilesGroupedByFavorites(insertion, suite, sashType).OrderByDescending(item => MathUtils.CountBits((int)item.Key)))
            {
                foreach (var profile in pair.Value)
                {
                    if (!result.Contains(profile))
                    {
                        result.Add(profile);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Ranked the same way as PossibleSashProfiles, but the candidates come from changing the
        /// filling on the insertion's side instead of the sash type.
        /// </summary>
        public static List<int> PossibleFillingProfiles(this Surface insertion, Suite suite, Filling filling)
        {
            if (insertion == null)
            {
                throw new ArgumentNullException(nameof(insertion));
            }

            if (suite == null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            if (filling == null)
            {
                throw new ArgumentNullException(nameof(filling));
            }

            var result = new List<int>();
            foreach (var pair in PossibleFillingProfilesGroupedByFavorites(insertion, suite, filling).OrderByDescending(item => MathUtils.CountBits((int)item.Key)))
            {
                foreach (var profile in pair.Value)
                {
                    if (!result.Contains(profile))
                    {
                        result.Add(profile);
                    }
                }
            }

            return result;
        }

        public static Dictionary<ProfileCombination, List<SectionInstance>> PossibleBottomProfiles(this Surface insertion, Suite suite, SashType sashType)
        {
            if (insertion == null)
            {
                throw new ArgumentNullException(nameof(insertion));
            }

            if (suite == null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            var result = new Dictionary<ProfileCombination, List<SectionInstance>>();

            // Sash types that are not doors give an empty dictionary without querying the suite.
            if (!sashType.IsDoor())
            {
                return result;
            }

            foreach (var pair in PossibleBottomProfilesGroupedByFavorites(insertion, suite, sashType).OrderByDescending(item => MathUtils.CountBits((int)item.Key)))
            {
                foreach (var profile in pair.Value)
                {
                    // When a combination occurs in several buckets, only the section list from the
                    // highest-ranked bucket is kept. Lists from lower buckets are dropped, not
                    // merged.
                    if (!result.ContainsKey(profile.Key))
                    {
                        result.Add(profile.Key, profile.Value);
                    }
                }
            }

            return result;
        }

        public static List<Edge> BottomEdges(this Surface insertion)
        {
            if (insertion == null)
            {
                throw new ArgumentNullException(nameof(insertion));
            }

            // An edge counts only if the insertion is its SurfaceSide1 and its alignment is
            // Bottom. A bottom edge that has the insertion on side 2 is left out.
            return insertion.Edges.Where(item => ReferenceEquals(item.SurfaceSide1, insertion) && item.GetAlignment() == Alignment.Bottom).ToList();
        }

        /// <summary>
        /// A bucket is created only when a section with that Favorite value is seen, so no bucket
        /// is empty. Edges whose lookup has no Sash entry add nothing.
        /// </summary>
        private static Dictionary<FavoriteType, List<int>> PossibleSashProfilesGroupedByFavorites(Surface insertion, Suite suite, SashType sashType)
        {
            var possibleValues = new Dictionary<FavoriteType, List<int>>();
            foreach (var edge in insertion.Edges)
            {
                var section = edge.GetSection();
                var surfaceSideNumber = edge.GetSurfaceSideNumber(insertion);
                // Only the side facing the insertion takes the candidate sash type; the other side
                // keeps its current one. Example: with the insertion on side 2, the query uses
                // section.Side1.Sashtype and sashType. A side number other than 1 or 2 keeps both
                // current sash types.
                if (edge.GetSections(suite,
                    surfaceSideNumber == 1 ? sashType.AsDataBaseType() : section.Side1.Sashtype,
                    surfaceSideNumber == 2 ? sashType.AsDataBaseType() : section.Side2.Sashtype).TryGetValue(TypeOfProfile.Sash, out var sections))
                {
                    foreach (var sec in sections)
                    {
                        if (!possibleValues.ContainsKey(sec.Section.Favorite))
                        {
                            possibleValues.Add(sec.Section.Favorite, new List<int>());
                        }

                        // The profile is read from the same side that was replaced above.
                        var profile = sec.InstanceSide(surfaceSideNumber).Profile;

                        if (!possibleValues[sec.Section.Favorite].Contains(profile))
                        {
                            possibleValues[sec.Section.Favorite].Add(profile);
                        }
                    }
                }
            }

            return possibleValues;
        }

        /// <summary>
        /// Works like the sash helper, but covers only BottomEdges and the Bottom entry of the
        /// lookup. It groups whole section instances by ProfileCombination, and every match is
        /// appended, so duplicate instances are kept.
        /// </summary>
        private static Dictionary<FavoriteType, Dictionary<ProfileCombination, List<SectionInstance>>> PossibleBottomProfilesGroupedByFavorites(Surface insertion, Suite suite, SashType sashType)
        {
            var possibleValues = new Dictionary<FavoriteType, Dictionary<ProfileCombination, List<SectionInstance>>>();
            foreach (var edge in insertion.BottomEdges())
            {
                var section = edge.GetSection();
                var surfaceSideNumber = edge.GetSurfaceSideNumber(insertion);
                if (edge.GetSections(suite,
                    surfaceSideNumber == 1 ? sashType.AsDataBaseType() : section.Side1.Sashtype,
                    surfaceSideNumber == 2 ? sashType.AsDataBaseType() : section.Side2.Sashtype).TryGetValue(TypeOfProfile.Bottom, out var sections))
                {
                    foreach (var sec in sections)
                    {
                        if (!possibleValues.TryGetValue(sec.Section.Favorite, out var combinations))
                        {
                            possibleValues[sec.Section.Favorite] = combinations = new Dictionary<ProfileCombination, List<SectionInstance>>();
                        }

                        var profileCombination = ProfileCombination.FromSectionInstance(sec);

                        if (!combinations.TryGetValue(profileCombination, out var currentSections))
                        {
                            combinations[profileCombination] = currentSections = new List<SectionInstance>();
                        }

                        currentSections.Add(sec);
                    }
                }
            }

            return possibleValues;
        }

        private static Dictionary<FavoriteType, List<int>> PossibleFillingProfilesGroupedByFavorites(Surface insertion, Suite suite, Filling filling)
        {
            var possibleValues = new Dictionary<FavoriteType, List<int>>();
            foreach (var edge in insertion.Edges)
            {
                var section = edge.GetSection();
                var surfaceSideNumber = edge.GetSurfaceSideNumber(insertion);
                // Both sash types stay as stored. Only the filling on the insertion's side is
                // swapped for the candidate, and the Sash entry is read, so the result lists sash
                // profiles that suit that filling.
                if (suite.GetSections(edge.GetAlignment(),
                        section.Side1.Sashtype, section.Side2.Sashtype,
                        surfaceSideNumber == 1 ? filling : section.Side1.Filling,
                        surfaceSideNumber == 2 ? filling : section.Side2.Filling)
                    .TryGetValue(TypeOfProfile.Sash, out var sections))
                {
                    foreach (var sec in sections)
                    {
                        if (!possibleValues.ContainsKey(sec.Section.Favorite))
                        {
                            possibleValues.Add(sec.Section.Favorite, new List<int>());
                        }

                        var profile = sec.InstanceSide(surfaceSideNumber).Profile;

                        if (!possibleValues[sec.Section.Favorite].Contains(profile))
                        {
                            possibleValues[sec.Section.Favorite].Add(profile);
                        }
                    }
                }
            }

            return possibleValues;
        }
    }
}
