using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using ConfigurationObject = Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.PreselectionConfiguration;
using SashType = Telmelia.BIM.ELLELIA.Database.Model.DatabaseSashType;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
    ;

/// <inheritdoc />
/// <summary>
///     The class for generating a new configuration where the insertion (<see cref="PreselectionWorkSide.FillingType" />,
///     <see cref="PreselectionWorkSide.SashType" /> and <see cref="PreselectionWorkSide.Rail" />) is reset.
/// </summary>
/// <remarks>
///     This configurator resets the sash type and filling type of the specified constructions to the specified
///     defaults.
/// </remarks>
public sealed class ResetInsertionConfigurator : Configurator
{
    private readonly SashType _defaultSashTypeGlass;
    private readonly SashType _defaultSashTypePanel;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ResetInsertionConfigurator" /> class.
    /// </summary>
    /// <param name="originalConfiguration">The original configuration.</param>
    /// <param name="profileAdjustment">The profile adjustment.</param>
    /// <param name="defaultSashTypeGlass">The standard sash type for glass panels.</param>
    /// <param name="defaultSashTypePanel">The standard sash type for a infill panel.</param>
    public ResetInsertionConfigurator(ConfigurationObject originalConfiguration,
        ProfileAdjustment? profileAdjustment,
        SashType defaultSashTypeGlass,
        SashType defaultSashTypePanel) : base(originalConfiguration, profileAdjustment)
    {
        _defaultSashTypeGlass = defaultSashTypeGlass;
        _defaultSashTypePanel = defaultSashTypePanel;
    }

    /// <summary>
    /// Insertion data is cleared on the same sides as in ResetFillingTypeConfigurator.
    /// </summary>
    public override ConfigurationObject Generate()
    {
        var profiles = AdjustProfiles();

        for (var x = 0; x < profiles.Columns; x++)
        {
            for (var y = 0; y < profiles.Rows; y++)
            {
                var current = profiles[y, x];
                if (current == null) continue;


                if (x > 0 && y < profiles.Rows - 1) RemoveInsertionInformation(current.Side1);

                if (y > 0 && x < profiles.Columns - 1) RemoveInsertionInformation(current.Side2);
            }
        }

        return new ConfigurationObject(profiles, OriginalConfiguration.StartItems);
    }

    private void RemoveInsertionInformation(PreselectionWorkSide side)
    {
        // The filling type is cleared first because the sash default chosen next depends on it.
        if (!side.Requirement.RequiredFillingType) side.FillingType = Database.Model.FillingType.Empty;

        // An empty filling selects the glass default and any other filling selects the panel
        // default; a required filling left in place therefore gets the panel default.
        if (!side.Requirement.RequiredSashType)
            side.SashType = side.FillingType == Database.Model.FillingType.Empty ? _defaultSashTypeGlass : _defaultSashTypePanel;

        // A rail of zero is the reset value for sides whose rail is not required.
        if (!side.Requirement.RequiredRail) side.Rail = 0;
    }
}
