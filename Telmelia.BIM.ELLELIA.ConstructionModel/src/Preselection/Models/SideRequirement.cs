namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Tbe side requirement for the preselection.<br/>
///     Identifies which type of sash requires a value to be used
/// </summary>
public sealed class SideRequirement
{
    /// <summary>
    ///     Gets and sets a value indicating whether a specific type of sash is required to be preselected
    /// </summary>
    public bool RequiredSashType { get; set; }

    /// <summary>
    ///     Gets and sets a value indicating whether a specific type of filling is required to be preselected
    /// </summary>
    public bool RequiredFillingType { get; set; }

    /// <summary>
    ///     Gets and sets a value indicating whether a specific type of rail is required to be preselected
    /// </summary>
    public bool RequiredRail { get; set; }


    /// <summary>
    ///     Creates a new instance of the class <see cref="SideRequirement"/>
    /// </summary>
    /// <param name="requiredSashType"></param>
    /// <param name="requiredFillingType"></param>
    /// <param name="requiredRail"></param>
    public SideRequirement(bool requiredSashType, bool requiredFillingType, bool requiredRail)
    {
        // The flags are mutable after construction, so a requirement instance shared by several
        // sides changes for all of them.
        RequiredSashType = requiredSashType;
        RequiredFillingType = requiredFillingType;
        RequiredRail = requiredRail;
    }

    /// <summary>
    ///     Creates requirements with all entries set to the given value
    /// </summary>
    /// <param name="requirement"></param>
    /// <returns>The new generated requirements</returns>
    public static SideRequirement GenerateDefaultRequirement(bool requirement)
        => new SideRequirement(requirement, requirement, requirement);
}
