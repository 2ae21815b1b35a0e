/*
 * Lists three targets a synchronization sub-item warning can refer to: the Revit instance, the API
 * instance or the actions.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public enum SynchronizationSubItemWarningTarget
    {
        RevitInstance,
        ApiInstance,
        Actions
    }
}
