/*
 * The emergency symbol kinds, with None meaning no symbol.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public enum EmergencySymbolType
{
    None,
    EmergencyExitArrowUp,
    EmergencyExitArrowDown,
    EmergencyExitSymbolE001,
    EmergencyExitSymbolE002,
}
