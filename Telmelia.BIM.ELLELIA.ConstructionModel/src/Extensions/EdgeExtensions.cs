/*
 * Looks up the candidate section instances a suite offers for an edge, based on the edge's
 * alignment and on the sash type and filling of each of its two sides.
 * GetProfileCombinationsOrdered builds on the sash-type overload to list ranked double-casement
 * profile combinations for one side.
 */
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Core.Math;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Extensions
{
    public static class EdgeExtensions
    {
        /// <summary>
        /// Describes the edge as it stands. Both sash types and both fillings are read from the
        /// payload's section instance.
        /// </summary>
        public static IReadOnlyDictionary<TypeOfProfile, List<SectionInstance>> GetSections(this Edge edge, Suite suite)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            if (suite == null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            var profilePayload = edge.GetPayload<SectionGridPayload>().SectionInstance;
            return suite.GetSections(edge.GetAlignment(),
                profilePayload.Side1.Sashtype, profilePayload.Side2.Sashtype, profilePayload.Side1.Filling, profilePayload.Side2.Filling);
        }

        /// <summary>
        /// The caller's sash types replace the stored ones, while both fillings still come from the
        /// payload. This lets callers ask what would fit under different sash types.
        /// </summary>
        public static IReadOnlyDictionary<TypeOfProfile, List<SectionInstance>> GetSections(this Edge edge, Suite suite, DatabaseSashType sashTypeSide1, DatabaseSashType sashTypeSide2)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            if (suite == null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            var profilePayload = edge.GetPayload<SectionGridPayload>().SectionInstance;
            return suite.GetSections(edge.GetAlignment(), sashTypeSide1, sashTypeSide2, profilePayload.Side1.Filling, profilePayload.Side2.Filling);
        }

        public static IReadOnlyList<ProfileCombination> GetProfileCombinationsOrdered(this Edge centerEdge, Suite suite, DoubleCasementType casementType)
        {
            if (centerEdge == null)
            {
                throw new ArgumentNullException(nameof(centerEdge));
            }

            if (suite == null)
            {
                throw new ArgumentNullException(nameof(suite));
            }

            // The casement type yields a sash type for each side, plus the side that the wanted
            // double-casement sections must report. The filter below uses that side.
            DoubleCasementTypeConverter.GetSashTypes(casementType, out var sashTypeSide1, out var sashTypeSide2, out var doubleCasementSide);

            // Sections are ranked by MathUtils.CountBits of their Favorite value, highest first,
            // before being mapped to combinations and having duplicates removed.
            return centerEdge.GetSections(suite, sashTypeSide1.AsDataBaseType(), sashTypeSide2.AsDataBaseType())
                .Where(sectionInstances => sectionInstances.Key == TypeOfProfile.DoubleCasement)
                .SelectMany(sectionInstances => sectionInstances.Value)
                .Where(sectionInstance => sectionInstance.InstanceDoubleCasementSide() == doubleCasementSide)
                .OrderByDescending(sectionInstance => MathUtils.CountBits((int)sectionInstance.Section.Favorite))
                .Select(ProfileCombination.FromSectionInstance)
                .Distinct()
                .ToList();
        }
    }
}
