using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using ConfigurationObject = Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.PreselectionConfiguration;
using SashType = Telmelia.BIM.ELLELIA.Database.Model.DatabaseSashType;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
    ;

/// <summary>
///     A configurator is used to create a new configuration based on the original configuration and some settings.
///     Inherit from this class in order to create a new configuration.
/// </summary>
public abstract class Configurator
{
    /// <summary>
    /// Every derived configurator starts from this constructor, so a null original configuration
    /// fails here before any Generate call can dereference it.
    /// </summary>
    protected Configurator(ConfigurationObject originalConfiguration, ProfileAdjustment? profileAdjustment)
    {
        OriginalConfiguration = originalConfiguration ?? throw new ArgumentNullException(nameof(originalConfiguration));
        ProfileAdjustment = profileAdjustment;
    }

    /// <summary>
    ///     Gets the profile adjustment if any.
    /// </summary>
    protected ProfileAdjustment? ProfileAdjustment { get; }

    /// <summary>
    ///     Gets the original configuration that has been fed into this configurator.
    /// </summary>
    protected ConfigurationObject OriginalConfiguration { get; }

    /// <summary>
    ///     Creates a new configuration based on the original configuration, the settings and the generator classes.
    /// </summary>
    public abstract ConfigurationObject Generate();

    /// <summary>
    ///     Adjust the profiles according to the settings and generates a new set of profiles.
    /// </summary>
    /// <returns>
    ///     A new set of profiles with the adjusted settings. Start items that are kept reuse the profiles of the
    ///     original configuration.
    /// </returns>
    protected Container2d<PreselectionWorkload> AdjustProfiles()
    {
        // Without an adjustment the workload is cloned unchanged, so the result keeps every
        // profile choice of the original and later edits to it leave the original untouched.
        if (ProfileAdjustment == null)
            return (Container2d<PreselectionWorkload>)OriginalConfiguration.Workload.Clone();

        var adjustment = ProfileAdjustment.Value;
        // Null cells stay null, so the grid keeps its shape and the loops in the derived classes
        // can skip empty positions.
        return OriginalConfiguration.Workload.SelectContainer((_,
            _,
            item) => item == null
                ? null
                : new PreselectionWorkload(item.Guid,
                    item.ArrayPosition,
                    null,
                    item.Alignment,
                    item.Side1,
                    item.Side2,
                    adjustment.KeepStartItems && item.Profiles.AnyInformation() && OriginalConfiguration.StartItems.Contains(item.Guid)
                        ? item.Profiles
                        : new PreselectionWorkProfiles(
                            new PreselectionRequirement<int?>(adjustment.KeepId ? item.Profiles.Profile.Content : null, false),
                            new PreselectionRequirement<int?>(adjustment.KeepId ? item.Profiles.ProfileSide1.Content : null, false),
                            new PreselectionRequirement<int?>(adjustment.KeepId ? item.Profiles.ProfileSide2.Content : null, false),
                            new PreselectionRequirement<int?>(adjustment.KeepType ? item.Profiles.DoubleCasement.Content : null,
                                adjustment.KeepType && item.Profiles.AnyInformation()),
                            new PreselectionRequirement<int?>(adjustment.KeepId ? item.Profiles.BottomConfiguration.Content : null, false),
                            new PreselectionRequirement<Database.Model.TypeOfProfile?>(adjustment.KeepType ? item.Profiles.ProfileType.Content : null,
                                adjustment.KeepType && item.Profiles.AnyInformation()))));
    }
}
