/*
 * Names two modes for an element selection: Export and Edit.
 */
namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
    public enum ElementSelectionExportType
    {
        Export,
        Edit
    }
}
