/*
 * Creates one shared Logger on the first read of Instance, named "<process id> = <process name>",
 * and returns that same instance afterwards.
 */
using System.Diagnostics;

namespace Telmelia.BIM.Shared.Logging
{
    public static class LoggerSingleton
    {
        private static Logger _instance;

        public static Logger Instance => _instance ?? (_instance = CreateDefaultInstance());

        private static Logger CreateDefaultInstance()
        {
            var self = System.Diagnostics.Process.GetCurrentProcess();
            return _instance = new Logger($"{self.Id} = {self.ProcessName}");
        }
    }
}
