using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using ConfigurationObject = Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.PreselectionConfiguration;
using SashType = Telmelia.BIM.ELLELIA.Database.Model.DatabaseSashType;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration
    ;

/// <inheritdoc />
/// <summary>
///     The class for the creation of a <see cref="ConfigurationObject" /> where the filling type is reset.
/// </summary>
/// <remarks>
///     This configurator resets the filling type of the specified constructions to the default filling type specified.
/// </remarks>
public sealed class ResetFillingTypeConfigurator : Configurator
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ResetFillingTypeConfigurator" /> class.
    /// </summary>
    public ResetFillingTypeConfigurator(ConfigurationObject originalConfiguration, ProfileAdjustment? profileAdjustment) : base(
        originalConfiguration,
        profileAdjustment)
    {
    }

    /// <inheritdoc />
    public override ConfigurationObject Generate()
    {
        // Profiles are adjusted first so that the filling reset works on the new grid and leaves
        // the original untouched.
        var profiles = AdjustProfiles();

        for (var x = 0; x < profiles.Columns; x++)
        {
            for (var y = 0; y < profiles.Rows; y++)
            {
                var current = profiles[y, x];
                if (current == null) continue;

                // Side1 is reset only from the second column on and never in the last row; Side2
                // is reset only from the second row on and never in the last column. On a 3 by 3
                // grid this gives the cells (y 0..1, x 1..2) for Side1.
                if (x > 0 && y < profiles.Rows - 1) RemoveFillingType(current.Side1);

                if (y > 0 && x < profiles.Columns - 1) RemoveFillingType(current.Side2);
            }
        }

        return new ConfigurationObject(profiles, OriginalConfiguration.StartItems);
    }

    private void RemoveFillingType(PreselectionWorkSide side)
    {
        // A side whose filling type is required keeps its value.
        if (side.Requirement.RequiredFillingType) return;
        side.FillingType = Database.Model.FillingType.Empty;
    }
}
