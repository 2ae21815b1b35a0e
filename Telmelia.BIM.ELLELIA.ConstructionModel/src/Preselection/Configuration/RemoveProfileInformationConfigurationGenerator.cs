/*
 * Strips profile information from the original workload. The flag given at construction chooses
 * between the base helper that discards every combination and the one that keeps combinations but
 * relaxes requirements outside start items. Start items pass through unchanged.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;

public sealed class RemoveProfileInformationConfigurationGenerator : ConfigurationGenerator
{
    private readonly bool _completeRemoval;

    public RemoveProfileInformationConfigurationGenerator(PreselectionConfiguration originalConfiguration, bool completeRemoval) : base(originalConfiguration)
    {
        _completeRemoval = completeRemoval;
    }

    public override PreselectionConfiguration Generate()
    {
        return new PreselectionConfiguration(
            _completeRemoval ? RemoveProfileRequirementCompletly() : RemoveProfileRequirement(),
            OriginalConfiguration.StartItems
        );
    }
}
