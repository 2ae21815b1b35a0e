using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Gives the current sash type, filling type and rail as an immutable value.<br/>
///     Identification of a left and right side of a wing
/// </summary>
/// <param name="SashType">The sash type for each body (wing) side</param>
/// <param name="FillingType">The filling type for each body (wing) side</param>
/// <param name="Rail">The rail for each body (wing) side</param>
public readonly record struct PreselectionSide(DatabaseSashType SashType, FillingType FillingType, int Rail);
