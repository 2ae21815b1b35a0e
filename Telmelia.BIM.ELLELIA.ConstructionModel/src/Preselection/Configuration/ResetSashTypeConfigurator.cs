using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using ConfigurationObject = Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.PreselectionConfiguration;
using SashType = Telmelia.BIM.ELLELIA.Database.Model.DatabaseSashType;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
    ;

/// <inheritdoc />
/// <summary>
///     The class for the creation of a <see cref="ConfigurationObject" /> where the sash type is reset.
/// </summary>
/// <remarks>
///     This configurator resets the sash type of the specified constructions to the default sash types specified.
/// </remarks>
public sealed class ResetSashTypeConfigurator : Configurator
{
    private readonly SashType _defaultSashTypeGlass;
    private readonly SashType _defaultSashTypePanel;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ResetSashTypeConfigurator" /> class.
    /// </summary>
    /// <param name="originalConfiguration">The original configuration.</param>
    /// <param name="profileAdjustment">The profile adjustment.</param>
    /// <param name="defaultSashTypeGlass">The standard sash type for glass panels.</param>
    /// <param name="defaultSashTypePanel">The standard sash type for a infill panel.</param>
    public ResetSashTypeConfigurator(ConfigurationObject originalConfiguration,
        ProfileAdjustment? profileAdjustment,
        SashType defaultSashTypeGlass,
        SashType defaultSashTypePanel) : base(originalConfiguration, profileAdjustment)
    {
        _defaultSashTypeGlass = defaultSashTypeGlass;
        _defaultSashTypePanel = defaultSashTypePanel;
    }

    /// <inheritdoc />
    public override ConfigurationObject Generate()
    {
        // Profiles are adjusted first and the original grid is never changed.
        var profiles = AdjustProfiles();

        for (var x = 0; x < profiles.Columns; x++)
        {
            for (var y = 0; y < profiles.Rows; y++)
            {
                var current = profiles[y, x];
                if (current == null) continue;

                // The same edge rule as the other reset configurators: no Side1 in column 0 or the
                // last row, and no Side2 in row 0 or the last column.
                if (x > 0 && y < profiles.Rows - 1) RemoveSashType(current.Side1);

                if (y > 0 && x < profiles.Columns - 1) RemoveSashType(current.Side2);
            }
        }

        return new ConfigurationObject(profiles, OriginalConfiguration.StartItems);
    }

    private void RemoveSashType(PreselectionWorkSide side)
    {
        // A required sash type keeps its value, and an unchanged filling type decides between the
        // glass and the panel default.
        if (side.Requirement.RequiredSashType) return;
        side.SashType = side.FillingType == Database.Model.FillingType.Empty ? _defaultSashTypeGlass : _defaultSashTypePanel;
    }
}
