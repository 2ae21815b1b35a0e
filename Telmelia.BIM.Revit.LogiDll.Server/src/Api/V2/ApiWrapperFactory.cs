using Orgadata.LogiDll.API.V2.Proxy;
using Telmelia.BIM.Shared.Logging;
using System;
using System.Runtime.InteropServices;

using ProxyConfiguration = Orgadata.LogiDll.API.V2.Proxy.ApiProxy.Configuration;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api.V2
{
    /// <summary>
    /// Factory for creating an <see cref="ApiWrapper"/>.
    /// </summary>
    public static class ApiWrapperFactory
    {
        /// <summary>Tries to create an <see cref="ApiWrapper"/> instance.</summary>
        /// <param name="apiPath">The path to the logidll api.</param>
        /// <param name="targetFormHandle">The handle on the Revit main window.</param>
        /// <param name="apiWrapper">The created <see cref="ApiWrapper"/>.</param>
        /// <returns><c>true</c> if the <see cref="ApiWrapper"/> can be created, and <c>false</c> otherwise.</returns>
        public static bool TryCreate(string apiPath, IntPtr targetFormHandle, out ApiWrapper apiWrapper)
        {
            // Starts null so every early return leaves the out parameter unset; callers must check
            // the return value before using it.
            apiWrapper = null;

            // Rejects an invalid path before any proxy is created, so this exit has nothing to
            // dispose.
            if (!ApiWorkingDirectory.IsValidPath(apiPath))
                return false;

            var configuration = new ProxyConfiguration();

            var apiProxyFactory = new ApiProxyFactory();
            var apiProxy = apiProxyFactory.Create(apiPath, configuration);

            var logiDllApi = apiProxy.Api.GetGeneral();

            // The working directory must be the API directory while SetPath and SetApplication
            // run, because DLLs there load assemblies by relative path; disposing the scope ends
            // that setting.
            using (var directory = new ApiWorkingDirectory(apiPath)) // Set the current directory to the logi-dll API directory since some dll in the directory load assemblies by relative path
            {
                if (!logiDllApi.SetPath(apiPath))
                {
                    LoggerSingleton.Instance.AddMessage($"Api directory is not accepted by api. The path is '{apiPath}'.");
                    // These two failure exits return without disposing logiDllApi or apiProxy,
                    // unlike the login failure below.
                    return false;
                }

                if (!logiDllApi.SetApplication(targetFormHandle))
                {
                    LoggerSingleton.Instance.AddMessage($"Api handle is not accepted by api. The handle is '{targetFormHandle}'.");
                    return false;
                }
            }

            // Login is only attempted when no session exists, so an existing login is reused and
            // message is never read in that case.
            if (!logiDllApi.IsLoggedIn() && !logiDllApi.Login("BIM", string.Empty, string.Empty, out var message))
            {
                LoggerSingleton.Instance.AddMessage($"Api does not allow the login. " + Marshal.PtrToStringUni(message));
                // The message buffer belongs to the API and is released through FreeMem only after
                // it has been copied into a managed string.
                logiDllApi.FreeMem(message);
                logiDllApi.Dispose();
                apiProxy.Dispose();
                return false;
            }

            // The project center is fetched only after login succeeds, and the wrapper takes the
            // proxy, the general API and the project center together.
            var projectCenter = apiProxy.Api.GetProjectCenter();

            apiWrapper = new ApiWrapper(apiProxy, logiDllApi, projectCenter);
            return true;
        }
    }
}
