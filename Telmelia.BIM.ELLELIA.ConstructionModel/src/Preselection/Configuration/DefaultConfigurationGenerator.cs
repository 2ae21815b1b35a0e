/*
 * Rebuilds the original configuration without changing its content. The workload grid comes from
 * its Clone result cast back to the grid type, and the same start items object is reused.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;

public sealed class DefaultConfigurationGenerator : ConfigurationGenerator
{
    public DefaultConfigurationGenerator(PreselectionConfiguration originalConfiguration) : base(originalConfiguration)
    {
    }

    public override PreselectionConfiguration Generate()
    {
        return new PreselectionConfiguration(
            (Container2d<PreselectionWorkload>) OriginalConfiguration.Workload.Clone(),
            OriginalConfiguration.StartItems
        );
    }
}
