namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
/// Outcome of applying a preselection.
/// </summary>
public enum PreselectionResult
{
    Unchanged,
    Changed,
    Failed
}
