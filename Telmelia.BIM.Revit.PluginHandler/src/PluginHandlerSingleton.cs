/*
 * Holds one process-wide PluginHandler between startup and shutdown. SetUp accepts a non-null
 * handler only when none is held, and TearDown works only when one is held. Instance throws until
 * SetUp has run, so code that may run early should check HasInstance first.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class PluginHandlerSingleton
    {
        private static PluginHandler _instance;

        public static void SetUp(PluginHandler pluginHandler)
        {
            if (HasInstance)
            {
                throw new InvalidOperationException($@"{nameof(PluginHandler)} is already set up.");
            }

            _instance = pluginHandler ?? throw new ArgumentNullException(nameof(pluginHandler));
        }

        public static void TearDown()
        {
            if (HasInstance == false)
            {
                throw new InvalidOperationException($@"{nameof(PluginHandler)} is already teared down.");
            }

            _instance = null;
        }

        public static PluginHandler Instance
        {
            get
            {
                if (HasInstance)
                {
                    return _instance;
                }

                throw new InvalidOperationException($@"{nameof(PluginHandler)} is not properly set up.");
            }
        }

        public static bool HasInstance => _instance != null;
    }
}
