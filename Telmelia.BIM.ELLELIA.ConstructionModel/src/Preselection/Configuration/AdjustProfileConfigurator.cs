/*
 * Builds a new preselection configuration whose grid is the result of the inherited AdjustProfiles
 * and whose start items are those of the original configuration.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;

public sealed class AdjustProfileConfigurator : Configurator
{
    public AdjustProfileConfigurator(PreselectionConfiguration originalConfiguration, ProfileAdjustment? profileAdjustment) 
        : base(originalConfiguration, profileAdjustment)
    {
    }

    public override PreselectionConfiguration Generate()
    {
        return new(this.AdjustProfiles(), this.OriginalConfiguration.StartItems);
    }
}
