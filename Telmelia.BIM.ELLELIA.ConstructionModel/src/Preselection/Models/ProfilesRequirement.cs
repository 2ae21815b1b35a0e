/*
 * Decides whether two profile combinations count as matching by comparing only the properties
 * whose flag is set. The six flags correspond one-to-one to the compared properties.
 */
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models
{
    public sealed class ProfilesRequirement
    {
        public bool RequiredProfile { get; }
        public bool RequiredProfileSide1 { get; }
        public bool RequiredProfileSide2 { get; }
        public bool RequiredDoubleCasement { get; }
        public bool RequiredBottomConfiguration { get; }
        public bool RequiredProfileType { get; }

        public ProfilesRequirement(bool requiredProfile, bool requiredProfileSide1, bool requiredProfileSide2,
            bool requiredDoubleCasement,
            bool requiredBottomConfiguration,
            bool requiredProfileType)
        {
            RequiredProfile = requiredProfile;
            RequiredProfileSide1 = requiredProfileSide1;
            RequiredProfileSide2 = requiredProfileSide2;
            RequiredDoubleCasement = requiredDoubleCasement;
            RequiredBottomConfiguration = requiredBottomConfiguration;
            RequiredProfileType = requiredProfileType;
        }

        /// <summary>
        /// Both arguments must be non-null. The same instance always matches; otherwise each
        /// flagged property must be equal and the others are ignored. With only RequiredProfile
        /// set, two combinations with the same Profile but different ProfileType match.
        /// </summary>
        public bool Matches(ProfileCombination profileCombinationA, ProfileCombination profileCombinationB)
        {
            if (profileCombinationA == null)
                throw new ArgumentNullException(nameof(profileCombinationA));
            if (profileCombinationB == null)
                throw new ArgumentNullException(nameof(profileCombinationB));

            if (ReferenceEquals(profileCombinationA, profileCombinationB))
                return true;

            return (profileCombinationA.Profile == profileCombinationB.Profile || RequiredProfile == false) &&
                (profileCombinationA.ProfileSide1 == profileCombinationB.ProfileSide1 || RequiredProfileSide1 == false) &&
                (profileCombinationA.ProfileSide2 == profileCombinationB.ProfileSide2 || RequiredProfileSide2 == false) &&
                (profileCombinationA.DoubleCasement == profileCombinationB.DoubleCasement || RequiredDoubleCasement == false) &&
                (profileCombinationA.BottomConfiguration == profileCombinationB.BottomConfiguration || RequiredBottomConfiguration == false) &&
                (profileCombinationA.ProfileType == profileCombinationB.ProfileType || RequiredProfileType == false);
        }

        /// <summary>
        /// When this returns false, Matches accepts any pair of non-null combinations.
        /// </summary>
        public bool AnyRequirements()
        {
            return RequiredProfile ||
                    RequiredProfileSide1 ||
                    RequiredProfileSide2 ||
                    RequiredDoubleCasement ||
                    RequiredBottomConfiguration ||
                    RequiredProfileType;
        }

        /// <summary>
        /// Passing true requires all six properties to be equal; passing false makes every non-null
        /// pair match.
        /// </summary>
        public static ProfilesRequirement GenerateDefaultRequirement(bool requirement)
        {
            return new ProfilesRequirement(requirement, requirement, requirement, requirement, requirement, requirement);
        }
    }
}
