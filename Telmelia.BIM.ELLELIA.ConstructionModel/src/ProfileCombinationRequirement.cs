/*
 * Marks which fields of two ProfileCombination values have to be equal for the two to count as
 * matching.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public readonly record struct ProfileCombinationRequirement(bool RequiredProfile, bool RequiredProfileSide1, bool RequiredProfileSide2, bool RequiredDoubleCasement, bool RequiredBottomConfiguration, bool RequiredProfileType) {
    public bool Matches(ProfileCombination combinationA, ProfileCombination combinationB) {
        // A field whose flag is false is skipped. With all flags false any two combinations match.
        // For example, only RequiredProfile set means equal Profile suffices, whatever the sides
        // differ in.
        return (combinationA.Profile == combinationB.Profile || !RequiredProfile) &&
                (combinationA.ProfileSide1 == combinationB.ProfileSide1 || !RequiredProfileSide1) &&
                (combinationA.ProfileSide2 == combinationB.ProfileSide2 || !RequiredProfileSide2) &&
                (combinationA.DoubleCasement == combinationB.DoubleCasement || !RequiredDoubleCasement) &&
                (combinationA.BottomConfiguration == combinationB.BottomConfiguration || !RequiredBottomConfiguration) &&
                (combinationA.ProfileType == combinationB.ProfileType || !RequiredProfileType)
            ;

    }
}
