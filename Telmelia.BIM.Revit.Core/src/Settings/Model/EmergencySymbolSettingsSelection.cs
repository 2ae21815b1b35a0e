/*
 * A three-way choice for emergency symbol settings, where None is value zero and the default.
 */
namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    public enum EmergencySymbolSettingsSelection
    {
        None, 
        ArrowSymbols,
        EmergencySymbols
    }
}
