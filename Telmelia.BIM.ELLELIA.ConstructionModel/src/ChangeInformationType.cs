namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Result of running a construction command.
/// </summary>
public enum ChangeInformationType
{
    Unchanged,
    Failed,
    Changed,

    // The editor reads the results as NoChange, Invalid and Valid; a failed creation of a new
    // elevation is a SystemProblem (the chosen system could not be applied).
    NoChange = Unchanged,
    Invalid = Failed,
    Valid = Changed,
    SystemProblem = Failed
}
