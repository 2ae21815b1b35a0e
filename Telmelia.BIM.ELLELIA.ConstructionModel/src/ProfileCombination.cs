/*
 * Gathers a section instance's profile numbers into one value that compares field by field. These
 * are the section profile, each side's profile, the double-casement side, the bottom profile and
 * the profile type.
 */
using System;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public readonly record struct ProfileCombination(int Profile, int ProfileSide1, int ProfileSide2, int DoubleCasement, int BottomConfiguration, TypeOfProfile ProfileType) {
    /// <summary>
    /// Reads the section fields from sectionInstance.Section and the side profiles from Side1 and
    /// Side2. Throws on a null instance.
    /// </summary>
    public static ProfileCombination FromSectionInstance(SectionInstance sectionInstance) {
        if(sectionInstance is null) {
            throw new ArgumentNullException(nameof(sectionInstance));
        }

        var profile = sectionInstance.Section.Profile;

        var profileSide1 = sectionInstance.Side1.Profile;
        var profileSide2 = sectionInstance.Side2.Profile;

        var doubleCasement = sectionInstance.InstanceDoubleCasementSide();

        var bottomConfiguration = sectionInstance.Section.BottomProfile;

        var profileType = sectionInstance.Section.GetTypeOfProfile();

        return new ProfileCombination(profile, profileSide1, profileSide2, doubleCasement, bottomConfiguration, profileType);
    }
}
