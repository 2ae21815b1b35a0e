/*
 * Groups suite definition entries under a non-empty name for selection. Each entry pairs a suite
 * definition with a parameter group from the same data accessor container, carries a license lock
 * flag, and can build the SystemContainer for that pair.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models;

public sealed class SuiteDefinitionSelectionItem
{
    public string Name { get; }
    public IReadOnlyList<SuiteDefinitionSelectionModel> SuiteDefinitionSelectionModels { get; }

    public SuiteDefinitionSelectionItem(string name, IReadOnlyList<SuiteDefinitionSelectionModel> suiteDefinitionSelectionModels)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"Value cannot be null or empty.", nameof(name));

        Name = name;
        SuiteDefinitionSelectionModels = suiteDefinitionSelectionModels ?? throw new ArgumentNullException(nameof(suiteDefinitionSelectionModels));
    }
}

public sealed class SuiteDefinitionSelectionModel
{
    public DataAccessorContainerItem<SuiteDefinition> SuiteDefinition { get; }
    public DataAccessorContainerItem<ParameterGroup> Group { get; }
    public bool LockedByLicense { get; }

    public SuiteDefinitionSelectionModel(DataAccessorContainerItem<SuiteDefinition> suiteDefinition, DataAccessorContainerItem<ParameterGroup> group, bool lockedByLicense)
    {
        SuiteDefinition = suiteDefinition ?? throw new ArgumentNullException(nameof(suiteDefinition));
        Group = group ?? throw new ArgumentNullException(nameof(group));
        LockedByLicense = lockedByLicense;

        // The origin check compares the containers' UniqueIdentifier values. It ensures the group
        // stays valid beside a suite that CreateSystemContainer loads from the suite definition's
        // container.
        if (SuiteDefinition.DataAccessorContainer.UniqueIdentifier != Group.DataAccessorContainer.UniqueIdentifier)
            throw new ArgumentException($"The {nameof(suiteDefinition)} does not have the same origin as the {nameof(group)}.");
    }

    /// <summary>
    /// Loads the suite for the stored definition through that container's data accessor and wraps
    /// it with the same container before pairing it with the group.
    /// </summary>
    public SystemContainer CreateSystemContainer()
    {
        var dataAccessorContainer = SuiteDefinition.DataAccessorContainer;
        var suite = dataAccessorContainer.DataAccessor.GetSuiteBy(SuiteDefinition.Item);
        var suiteDataAccessorContainerItem = new DataAccessorContainerItem<Suite>(dataAccessorContainer, suite);

        return new SystemContainer(suiteDataAccessorContainerItem, Group);
    }
}
