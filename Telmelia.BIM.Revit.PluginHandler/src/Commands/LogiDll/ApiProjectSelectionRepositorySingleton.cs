/*
 * Instance creates one shared project selection repository on first access and returns that same
 * object afterwards.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public static class ApiProjectSelectionRepositorySingleton
    {
        private static ApiProjectSelectionRepository _instance;

        public static ApiProjectSelectionRepository Instance => _instance ?? (_instance = new ApiProjectSelectionRepository());
    }
}
