/*
 * Holds the suite definition entries offered for selection together with the startup information;
 * the constructor requires both to be non-null.
 */
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models;

public sealed class SuiteSelectionModel
{
    public SuiteSelectionModel(IReadOnlyList<SuiteDefinitionSelectionModel> suiteDefinitionSelectionModels, StartupInformations startupInformations)
    {
        SuiteDefinitionSelectionModels = suiteDefinitionSelectionModels ?? throw new ArgumentNullException(nameof(suiteDefinitionSelectionModels));
        StartupInformations = startupInformations ?? throw new ArgumentNullException(nameof(startupInformations));
    }

    public IReadOnlyList<SuiteDefinitionSelectionModel> SuiteDefinitionSelectionModels { get; }
    public StartupInformations StartupInformations { get; }
}
