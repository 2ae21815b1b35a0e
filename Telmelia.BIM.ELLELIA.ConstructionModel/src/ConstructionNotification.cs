using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Kinds of change a construction reports.
/// </summary>
public enum ConstructionNotification
{
    CreatedGrid,
    ResizedGrid,
    AddedElement,
    RemovedElement,
    ChangedElement,
    ChangedFilling,
    ChangedSystem,
    ChangedDistance,

    /// <summary>
    /// Read by the editor to clear its selection when a transaction ends; no command reports them.
    /// </summary>
    TransactionCommit,
    TransactionRollback,

    // The same kinds under the names their readers use.
    Add = AddedElement,
    Remove = RemovedElement,
    UpdateValue = ChangedElement,
    RootGridChanged = ChangedElement,
    UpdateForce = ChangedDistance,
    FieldsChanged = ChangedDistance,
    SizeChanged = ResizedGrid,
    ElementsChanged = CreatedGrid,
    GridOrderChanged = CreatedGrid,
    SuiteChanged = ChangedSystem
}
