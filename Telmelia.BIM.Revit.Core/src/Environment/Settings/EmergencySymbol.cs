/*
 * The choice of emergency symbol style: none, arrows or symbols.
 */
namespace Telmelia.BIM.Revit.Core.Environment.Settings;

public enum EmergencySymbol
{
    None,
    ArrowSymbols,
    EmergencySymbols
}
