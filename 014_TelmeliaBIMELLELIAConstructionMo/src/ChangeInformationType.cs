namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Result of running a construction command.
/// </summary>
public enum ChangeInformationType
{
    Unchanged,
    Failed,
    Changed
}
