namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
/// Outcome of applying a preselection.
/// </summary>
public enum PreselectionResult
{
    Unchanged,
    Changed,
    Failed,

    // The same outcomes under the names their readers use: the loop finds the existing sections
    // or new ones; the importer goes on (Succeeded), applies the changed workload
    // (FillingNotAvailable) or resets the fillings (FillingNotAvailableDetached); the editor's
    // validation reports a change or a failure.
    FoundExisting = Unchanged,
    Succeeded = Unchanged,
    FoundNew = Changed,
    FillingNotAvailable = Changed,
    PreselectionChangedConstruction = Changed,
    FillingNotAvailableDetached = Failed,
    CouldNotValidateConstruction = Failed
}
