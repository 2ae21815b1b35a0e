using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Telmelia.BIM.Revit.LogiDll.Client;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Xunit;

namespace LogiDll.Tests
{
    /// <summary>
    /// The connector server listens on one TCP port, so its tests run one after the other.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class ConnectorServerCollection
    {
        public const string Name = "Connector server";
    }

    /// <summary>
    /// The server as the build lays it out (&lt;client folder&gt;/../ApiConnector/) and LogiKal
    /// program folders for the stand-in behind it.
    /// </summary>
    internal static class ConnectorServer
    {
        public static string Directory => Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(ConnectorServiceProcessLauncher).Assembly.Location)!, "..", "ApiConnector"));

        public static string Executable => Path.Combine(Directory, "Telmelia.BIM.Revit.LogiDll.Server.exe");

        /// <summary>
        /// A LogiKal program folder: V2 is found by its LogiDll.dll (whose file version is the
        /// program version), V3 by its WinStart.exe.
        /// </summary>
        public static string CreateApiDirectory(ApiVersion apiVersion)
        {
            var apiPath = Path.Combine(Path.GetTempPath(), "LogiDllTests_" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(apiPath);
            if (apiVersion == ApiVersion.V2)
            {
                File.Copy(Path.Combine(Directory, "LogiKal.StandIn.dll"), Path.Combine(apiPath, "LogiDll.dll"));
            }
            else
            {
                File.WriteAllBytes(Path.Combine(apiPath, "WinStart.exe"), Array.Empty<byte>());
            }
            return apiPath;
        }

        public static void DeleteApiDirectory(string apiPath)
        {
            try
            {
                System.IO.Directory.Delete(apiPath, true);
            }
            catch (IOException)
            {
            }
        }

        public static Process Start(string arguments)
        {
            return Process.Start(new ProcessStartInfo(Executable, arguments) { UseShellExecute = false })!;
        }

        /// <summary>
        /// Runs a call that waits for the server, failing instead of hanging when no answer comes.
        /// </summary>
        public static T Within<T>(Func<T> call, int seconds = 60)
        {
            var task = Task.Run(call);
            if (!task.Wait(TimeSpan.FromSeconds(seconds)))
            {
                throw new TimeoutException("The connector server did not answer in time.");
            }
            return task.Result;
        }

        public static void WaitForExit(int processId)
        {
            try
            {
                using (var process = Process.GetProcessById(processId))
                {
                    process.WaitForExit(10000);
                }
            }
            catch (ArgumentException)
            {
                // Already gone.
            }
        }
    }
}
