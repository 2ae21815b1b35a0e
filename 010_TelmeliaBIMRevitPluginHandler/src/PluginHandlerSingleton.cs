/*
 * Holds the one handler that slot commands resolve through between startup and shutdown. SetUp
 * must come before Instance is read and cannot be repeated until TearDown clears it; each call
 * made out of that order throws InvalidOperationException.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class PluginHandlerSingleton
    {
        private static PluginHandler _instance;

        public static void SetUp(PluginHandler pluginHandler)
        {
            if (HasInstance) { throw new InvalidOperationException("PluginHandler is already set up."); }
            _instance = pluginHandler ?? throw new ArgumentNullException(nameof(pluginHandler));
        }

        public static void TearDown()
        {
            if (!HasInstance) { throw new InvalidOperationException("PluginHandler is already teared down."); }
            _instance = null;
        }

        public static PluginHandler Instance
        {
            get
            {
                if (HasInstance) { return _instance; }
                throw new InvalidOperationException("PluginHandler is not properly set up.");
            }
        }

        public static bool HasInstance => _instance != null;
    }
}
