/*
 * Builds an ApiWrapper connected to the external API found in a given directory, and reports
 * failure through a false return. TryCreate checks the path and confirms that WinStart.exe exists
 * there. Inside an ApiWorkingDirectory scope it then calls TryConnect, which starts a service
 * proxy and logs in with the target window handle. Only a successful login produces the login
 * scope and proxy that are handed to the new wrapper. When the login fails, the proxy is disposed
 * and the failure is logged.
 */
using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.Shared.Logging;
using Telmelia.Lk.Api.Client.Ui;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api.V3
{
	public static class ApiWrapperFactory
	{
		#region public methods

		public static bool TryCreate(string apiPath, IntPtr targetFormHandle, out ApiWrapper apiWrapper)
		{
			apiWrapper = null;
			// An invalid path returns before any file lookup; apiWrapper stays null on every false
			// return.
			if (!ApiWorkingDirectory.IsValidPath(apiPath))
			{
				return false;
			}

			ILoginScopeUi loginScope;
			IServiceProxyUi serviceProxy;
			// Both the WinStart.exe check and the login run while this scope is open; the wrapper
			// is constructed only after the scope has been disposed.
			using (new ApiWorkingDirectory(apiPath))
			{
				var winStartAbsolutePath = Path.Combine(apiPath, "WinStart.exe");
				if (!File.Exists(winStartAbsolutePath))
				{
					return false;
				}

				if (!TryConnect(winStartAbsolutePath, targetFormHandle, out loginScope, out serviceProxy))
				{
					return false;
				}
			}

			apiWrapper = new ApiWrapper(loginScope, serviceProxy, targetFormHandle);

			return true;
		}

		#endregion

		#region private methods

		/// <summary>
		/// The apiPath parameter receives the full WinStart.exe path, not the directory.
		/// </summary>
		private static bool TryConnect(string apiPath, IntPtr targetFormHandle, out ILoginScopeUi loginScope, out IServiceProxyUi serviceProxy)
		{
			loginScope = null;

			// Forwards this process's own arguments minus the program name: for ["server.exe",
			// "-a", "b"] the proxy receives "-a b".
			var commandLineArguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1));
			var serviceProxyUiResult = ServiceProxyUiFactory.CreateServiceProxy(apiPath, commandLineArguments);
			serviceProxy = serviceProxyUiResult.ServiceProxyUi;

			serviceProxy.Start();

			var initParameters = new System.Collections.Generic.Dictionary<string, object>
			  {
			    {"PROGRAM_MODE", "BIM"},
			    {"APPLICATION_HANDLE", targetFormHandle}
			  };

			var loginResult = serviceProxy.Login(initParameters);
			// Only Success produces a login scope; IncompatibleApp and every other code end with a
			// logged error, the proxy disposed and serviceProxy set back to null.
			switch (loginResult.OperationCode)
			{
				case Lk.Api.Shared.OperationCode.Success:
					{
						loginScope = loginResult.CoreObject;
						return true;
					}
				case Lk.Api.Shared.OperationCode.IncompatibleApp:
					{
						LoggerSingleton.Instance.AddMessage(string.Format("Api handle is not accepted by api. The handle is '{0}'.", targetFormHandle), LoggerPriority.Error);

						serviceProxy.Dispose();
						serviceProxy = null;

						return false;
					}
			}

			LoggerSingleton.Instance.AddMessage(string.Format("Unhandled DialogResultCode '{0}'", loginResult), LoggerPriority.Error);

			serviceProxy.Stop();
			serviceProxy.Dispose();
			serviceProxy = null;

			return false;
		}

		#endregion
	}
}
