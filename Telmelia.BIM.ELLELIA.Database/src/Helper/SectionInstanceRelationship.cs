/*
 * Scores how closely a candidate section instance matches a fixed reference instance; a higher
 * score means closer. The weights come in tiers, and each tier outweighs all lower tiers combined:
 * favorites at most 4, symmetry 14, center profile 29 (plus 13 for the same mirroring), each side
 * 61, profile-type detail 251. The Exclude flags switch single criteria off and are read on every
 * Rate call, so set them before rating.
 */
using System;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database.Helper
{
    public sealed class SectionInstanceRelationship
    {
        private readonly SectionInstance _referenceSection;

        public SectionInstanceRelationship(SectionInstance referenceSection)
        {
            _referenceSection = referenceSection ?? throw new ArgumentNullException(nameof(referenceSection));
        }

        /// <summary>
        /// When set, an identical section with the same mirroring is scored like any other
        /// candidate instead of ranking at int.MaxValue.
        /// </summary>
        public bool ExcludeId { get; set; }

        public bool ExcludeCenter { get; set; }

        public bool ExcludeSide1 { get; set; }

        public bool ExcludeSide2 { get; set; }

        /// <summary>
        /// Rates the specified section for comparison with the reference section of this <see cref="SectionInstanceRelationship"/>.
        /// </summary>
        /// <param name="compareSection">Section which has to be rated.</param>
        public int Rate(SectionInstance compareSection)
        {
            if (compareSection == null)
            {
                throw new ArgumentNullException(nameof(compareSection));
            }

            // Same section and same mirroring short-circuit to int.MaxValue, above any reachable
            // sum (at most 4+14+42+122+251 = 433).
            if (!ExcludeId && _referenceSection.Section.Id == compareSection.Section.Id && _referenceSection.IsInstanceMirrored == compareSection.IsInstanceMirrored)
            {
                return int.MaxValue;
            }

            // Each favorite flag the candidate carries adds 1; the reference's flags play no part.
            int score = 0;
            if (compareSection.Section.Favorite.HasFlag(FavoriteType.BaseLeft))
            {
                score += 1;
            }
            if (compareSection.Section.Favorite.HasFlag(FavoriteType.BaseRight))
            {
                score += 1;
            }
            if (compareSection.Section.Favorite.HasFlag(FavoriteType.SashLeft))
            {
                score += 1;
            }
            if (compareSection.Section.Favorite.HasFlag(FavoriteType.SashRight))
            {
                score += 1;
            }

            // When neither side of the reference is Frame, symmetric sections are preferred; when
            // either side is Frame, asymmetric ones are. The reference and the candidate each add
            // 7.
            if (_referenceSection.Side1.Sashtype != DatabaseSashType.Frame && _referenceSection.Side2.Sashtype != DatabaseSashType.Frame)
            {
                /*WINDOW-DOOR*/
                if (_referenceSection.Section.Symmetrical)
                {
                    score += 7;
                }
                if (compareSection.Section.Symmetrical)
                {
                    score += 7;
                }
            }
            else
            {
                /*FIXED/FRAME*/
                if (!_referenceSection.Section.Symmetrical)
                {
                    score += 7;
                }
                if (!compareSection.Section.Symmetrical)
                {
                    score += 7;
                }
            }

            // The 13-point mirroring bonus is only given on top of a matching center profile.
            if (!ExcludeCenter && _referenceSection.Section.Profile == compareSection.Section.Profile)
            {
                score += 29;

                if (_referenceSection.IsInstanceMirrored == compareSection.IsInstanceMirrored)
                {
                    score += 13;
                }
            }
            // Sides are compared position by position, and Side1 is never matched against Side2,
            // so a candidate with swapped sides gets neither 61.
            if (!ExcludeSide1 && _referenceSection.Side1.Profile == compareSection.Side1.Profile)
            {
                score += 61;
            }
            if (!ExcludeSide2 && _referenceSection.Side2.Profile == compareSection.Side2.Profile)
            {
                score += 61;
            }

            TypeOfProfile referenceProfileType = _referenceSection.Section.GetTypeOfProfile();
            TypeOfProfile compareProfileType = compareSection.Section.GetTypeOfProfile();
            // The 251 bonus needs equal profile types, one of the two listed types, and equal
            // values in that type's own field; other types add nothing. Example: two asymmetric
            // frame sections with the same center profile, same mirroring and same Side1 score
            // 7+7+29+13+61 = 117.
            if (referenceProfileType == compareProfileType)
            {
                switch (compareProfileType)
                {
                    case TypeOfProfile.DoubleCasementProfile:
                        if (_referenceSection.Section.DoubleCasement != compareSection.Section.DoubleCasement)
                        {
                            break;
                        }
                        score += 251;
                        break;
                    case TypeOfProfile.BottomProfile:
                        if (_referenceSection.Section.BottomProfile != compareSection.Section.BottomProfile)
                        {
                            break;
                        }
                        score += 251;
                        break;
                }
            }

            return score;
        }
    }
}
