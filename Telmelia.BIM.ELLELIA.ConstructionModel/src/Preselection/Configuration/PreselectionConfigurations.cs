using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using ConfigurationObject = Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.PreselectionConfiguration;
using SashType = Telmelia.BIM.ELLELIA.Database.Model.DatabaseSashType;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
    ;

/// <summary>
///     Thanks to this class it is easy to create specific configurations for specific use cases.
/// </summary>
/// <remarks>
///     This class creates, based on the original configuration, settings of profile adjustments and/or generator classes, a
///     new configuration.
/// </remarks>
public sealed class PreselectionConfigurations
{
    /// <summary>
    /// Every preset builds its configurators from this same instance, so they all derive from one
    /// shared original configuration.
    /// </summary>
    private readonly ConfigurationObject _originalConfiguration;

    /// <summary>
    ///     Initializes a new instance of the <see cref="PreselectionConfigurations" /> class.
    /// </summary>
    /// <param name="originalConfiguration">The original configuration that is used to generate the new configurations.</param>
    /// <exception cref="ArgumentNullException"><paramref name="originalConfiguration" /> is <c>null</c>.</exception>
    public PreselectionConfigurations(ConfigurationObject originalConfiguration)
    {
        _originalConfiguration = originalConfiguration ?? throw new ArgumentNullException(nameof(originalConfiguration));
    }

    /// <summary>
    ///     Gets the default configuration that is used when no other configuration is specified.
    /// </summary>
    public IReadOnlyList<Configurator> DefaultConfiguration()
    {
        // With no adjustment the single configurator clones the original workload unchanged.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null)
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to parse with a maximal forced setting.
    /// </summary>
    public IReadOnlyList<Configurator> MaximalForceConfiguration(SashType defaultSashTypeGlass, SashType defaultSashTypePanel)
    {
        // This preset runs each of the four configurators with no adjustment, with everything kept
        // and with nothing kept, giving twelve candidate configurations.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(true, true, true)),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false)),
            new ResetFillingTypeConfigurator(_originalConfiguration, null),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(true, true, true)),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false)),
            new ResetSashTypeConfigurator(_originalConfiguration, null, defaultSashTypeGlass, defaultSashTypePanel),
            new ResetSashTypeConfigurator(_originalConfiguration, new ProfileAdjustment(true, true, true), defaultSashTypeGlass, defaultSashTypePanel),
            new ResetSashTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false), defaultSashTypeGlass, defaultSashTypePanel),
            new ResetInsertionConfigurator(_originalConfiguration, null, defaultSashTypeGlass, defaultSashTypePanel),
            new ResetInsertionConfigurator(_originalConfiguration, new ProfileAdjustment(true, true, true), defaultSashTypeGlass, defaultSashTypePanel),
            new ResetInsertionConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false), defaultSashTypeGlass, defaultSashTypePanel)
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to add a double casement.
    /// </summary>
    /// <remarks>
    ///     This configuration ignores the fact that no profiles are present at the moment. It only adjusts the profiles
    ///     based on the settings.
    /// </remarks>
    public IReadOnlyList<Configurator> AddDoubleCasementConfiguration()
    {
        // Ids and types are kept but start items are not, so start items are rebuilt from the
        // flags like every other item.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, true, true)),
            new ResetFillingTypeConfigurator(_originalConfiguration, null),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, true, true))
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to remove a double casement.
    /// </summary>
    public IReadOnlyList<Configurator> RemoveDoubleCasement()
    {
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false))
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to change the filling type.
    /// </summary>
    public IReadOnlyList<Configurator> ChangeFillingType()
    {
        // The filling reset uses a fresh profile set with nothing kept, because the changed
        // filling may no longer fit the old profiles.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false)),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false))
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to change the profiles.
    /// </summary>
    public IReadOnlyList<Configurator> ChangeProfiles()
    {
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null)
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to merge profiles.
    /// </summary>
    public IReadOnlyList<Configurator> Merge()
    {
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false))
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to split profiles.
    /// </summary>
    public IReadOnlyList<Configurator> Split()
    {
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false))
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to change the sash type.
    /// </summary>
    /// <remarks>
    ///     This configuration ignores the fact that no profiles are present at the moment. It only adjusts the profiles
    ///     based on the settings.
    /// </remarks>
    public IReadOnlyList<Configurator> ChangeSashType(SashType defaultSashTypeGlass, SashType defaultSashTypePanel)
    {
        // Profile types stay kept in every adjusted candidate here, and only the second candidate
        // also keeps start items.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(true, false, true)),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, true)),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, true)),
            new ResetSashTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, true), defaultSashTypeGlass, defaultSashTypePanel)
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to change the system of the construction model.
    /// </summary>
    public IReadOnlyList<Configurator> ChangeSystem(SashType defaultSashTypeGlass, SashType defaultSashTypePanel)
    {
        // Every candidate either keeps ids and types or drops everything, and none clones the
        // original unchanged, because a new system cannot reuse the old profiles as they are.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, true, true)),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false)),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, true, true)),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false)),
            new ResetSashTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, true, true), defaultSashTypeGlass, defaultSashTypePanel),
            new ResetSashTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false), defaultSashTypeGlass, defaultSashTypePanel),
            new ResetInsertionConfigurator(_originalConfiguration, new ProfileAdjustment(false, true, true), defaultSashTypeGlass, defaultSashTypePanel),
            new ResetInsertionConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false), defaultSashTypeGlass, defaultSashTypePanel)
        };
    }

    /// <summary>
    ///     Gets the configuration that is used when the user wants to change the filling assigment.
    /// </summary>
    public IReadOnlyList<Configurator> ChangeFillingAssigment()
    {
        // These are the same candidates as ChangeFillingType.
        return new List<Configurator>
        {
            new AdjustProfileConfigurator(_originalConfiguration, null),
            new AdjustProfileConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false)),
            new ResetFillingTypeConfigurator(_originalConfiguration, new ProfileAdjustment(false, false, false))
        };
    }
}
