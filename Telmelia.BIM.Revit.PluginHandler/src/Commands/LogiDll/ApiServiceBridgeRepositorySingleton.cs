/*
 * Instance creates one shared bridge repository on first access, so logins persist across all
 * commands that use it.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public static class ApiServiceBridgeRepositorySingleton
    {
        private static ApiServiceBridgeRepository? _instance;

        public static ApiServiceBridgeRepository Instance =>
            _instance ?? (_instance = new ApiServiceBridgeRepository());
    }
}
