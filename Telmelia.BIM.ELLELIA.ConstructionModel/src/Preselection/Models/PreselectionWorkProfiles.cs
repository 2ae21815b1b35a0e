using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Identifies the requirements for the body sections (section profiles) of the aperture fitting
/// </summary>
public sealed class PreselectionWorkProfiles
{
    /// <summary>
    ///     Creates a new instance of the class <see cref="PreselectionWorkProfiles"/>
    /// </summary>
    /// <param name="profile">Internal single casement body</param>
    /// <param name="profileSide1">Left single casement body</param>
    /// <param name="profileSide2">Right single casement body</param>
    /// <param name="doubleCasement">Double casement body</param>
    /// <param name="bottomConfiguration"><see cref="BottomConfigurationType"/></param>
    /// <param name="profileType"><see cref="TypeOfProfile"/></param>
    /// <exception cref="ArgumentNullException">Thrown when any of the arguments is <see langword="null"/></exception>
    public PreselectionWorkProfiles(PreselectionRequirement<int?> profile, PreselectionRequirement<int?> profileSide1, PreselectionRequirement<int?> profileSide2, PreselectionRequirement<int?> doubleCasement, PreselectionRequirement<int?> bottomConfiguration, PreselectionRequirement<TypeOfProfile?> profileType)
    {
        Profile = profile ?? throw new ArgumentNullException(nameof(profile));
        ProfileSide1 = profileSide1 ?? throw new ArgumentNullException(nameof(profileSide1));
        ProfileSide2 = profileSide2 ?? throw new ArgumentNullException(nameof(profileSide2));
        DoubleCasement = doubleCasement ?? throw new ArgumentNullException(nameof(doubleCasement));
        BottomConfiguration = bottomConfiguration ?? throw new ArgumentNullException(nameof(bottomConfiguration));
        ProfileType = profileType ?? throw new ArgumentNullException(nameof(profileType));
    }


    /// <summary>
    ///     Gets the requirement for the internal single casement body
    /// </summary>
    public PreselectionRequirement<int?> Profile { get; }

    /// <summary>
    ///     Gets the requirement for the left single casement body
    /// </summary>
    public PreselectionRequirement<int?> ProfileSide1 { get; }

    /// <summary>
    ///     Gets the requirement for the right single casement body
    /// </summary>
    public PreselectionRequirement<int?> ProfileSide2 { get; }

    /// <summary>
    ///     Gets the requirement for the double casement body
    /// </summary>
    public PreselectionRequirement<int?> DoubleCasement { get; }

    /// <summary>
    ///     Gets the requirement for the bottom configuration
    /// </summary>
    public PreselectionRequirement<int?> BottomConfiguration { get; }

    /// <summary>
    ///     Gets the requirement for the type of profile
    /// </summary>
    public PreselectionRequirement<TypeOfProfile?> ProfileType { get; }


    /// <summary>
    ///     Gets a value indicating whether the preselection will require at least one body section
    /// </summary>
    /// <returns><see langword="true"/> if any section is required, otherwise <see langword="false"/></returns>
    public bool AnyRequirement()
        => Profile.Required || ProfileSide1.Required || ProfileSide2.Required || DoubleCasement.Required || BottomConfiguration.Required || ProfileType.Required;

    /// <summary>
    ///     Gets a value indicating whether any section has a dedicated value
    /// </summary>
    /// <returns><see langword="true"/> if any section has a value, otherwise <see langword="false"/></returns>
    public bool AnyInformation()
        => Profile.Content != null ||
            ProfileSide1.Content != null ||
            ProfileSide2.Content != null ||
            DoubleCasement.Content != null ||
            BottomConfiguration.Content != null ||
            ProfileType.Content != null;

    /// <summary>
    ///     Whether the given profile combination matches the current requirements
    /// </summary>
    /// <param name="profileCombination">The pre-selected profile combination</param>
    /// <returns><see langword="true"/> if the given profile combination is valid, otherwise <see langword="false"/></returns>
    public bool Matches(ProfileCombination profileCombination)
        => (Profile.Content == profileCombination.Profile || !Profile.Required) &&
           (ProfileSide1.Content == profileCombination.ProfileSide1 || !ProfileSide1.Required) &&
           (ProfileSide2.Content == profileCombination.ProfileSide2 || !ProfileSide2.Required) &&
           (DoubleCasement.Content == profileCombination.DoubleCasement || !DoubleCasement.Required) &&
           (BottomConfiguration.Content == profileCombination.BottomConfiguration || !BottomConfiguration.Required) &&
           (ProfileType.Content == profileCombination.ProfileType || !ProfileType.Required);
}
