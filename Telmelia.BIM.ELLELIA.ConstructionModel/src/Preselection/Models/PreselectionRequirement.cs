namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Defines whether a requirement has been defined for the given type
/// </summary>
/// <typeparam name="T"></typeparam>
/// <param name="Content">Value which <b>could</b> be preselected</param>
/// <param name="Required">
///     Does the preselection <b>has to</b> use the given value when it has been choosen.<br/>
///     E.g. the user wants to have a required single casement width for the new fitting or section profile.
///     Then <see cref="Required"/> would be <see langword="true"/>.
/// </param>
public sealed record PreselectionRequirement<T>(T Content, bool Required);
