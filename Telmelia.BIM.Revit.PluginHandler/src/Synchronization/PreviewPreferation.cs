/*
 * Lists two preview preferences, the first being Revit; nothing here gives them behaviour.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public enum PreviewPreferation
    {
        Revit,
        LogiKal
    }
}
