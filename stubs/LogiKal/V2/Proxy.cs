// Stand-in for the LogiKal API V2 (Orgadata.LogiDll), not the real library: the proxy that binds
// to the program installed in an API folder.
using System;
using System.Diagnostics;
using System.IO;

namespace Orgadata.LogiDll.API.V2.Proxy
{
    public sealed class ApiProxyFactory
    {
        /// <summary>
        /// Binds to the program in <paramref name="apiPath"/>; its LogiDll.dll must be there, and
        /// its file version is the program version.
        /// </summary>
        public ApiProxy Create(string apiPath, ApiProxy.Configuration configuration)
        {
            if (apiPath == null) throw new ArgumentNullException(nameof(apiPath));
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            var logiDll = Path.Combine(apiPath, "LogiDll.dll");
            if (!File.Exists(logiDll))
            {
                throw new FileNotFoundException("The LogiKal API was not found.", logiDll);
            }

            var fileVersion = FileVersionInfo.GetVersionInfo(logiDll).FileVersion;
            var version = Version.TryParse(fileVersion ?? string.Empty, out var parsed) ? parsed : new Version(0, 0, 0, 0);
            return new ApiProxy(apiPath, version);
        }
    }

    public sealed class ApiProxy : IDisposable
    {
        public sealed class Configuration
        {
        }

        internal ApiProxy(string apiPath, Version version)
        {
            Version = version;
            Api = new LogiDllApi(apiPath);
        }

        public Version Version { get; }

        public LogiDllApi Api { get; private set; }

        public void Dispose()
        {
            Api = null;
        }
    }
}
