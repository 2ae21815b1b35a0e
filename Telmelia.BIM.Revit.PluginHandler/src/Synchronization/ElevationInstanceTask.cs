/*
 * Lists three tasks for an elevation instance: unset, set or add.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public enum ElevationInstanceTask
    {
        UnsetInstance,
        SetInstance,
        AddInstance
    }
}
