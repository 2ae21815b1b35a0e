/*
 * Entry point of the connector server process. It reads six named command-line arguments, checks
 * them in a fixed order and stops at the first bad one with its own exit code: 1 for too few
 * arguments, then 2 to 7 for the endpoint tag, parent process id, API version, service type, API
 * path and language. Only when every check passes does it set up translations for the requested
 * culture and build the service address from the service type and endpoint GUID. It then hands
 * everything to ServiceProcessHandler, whose StartService runs the message loop until the
 * connection closes.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Process;

namespace Telmelia.BIM.Revit.LogiDll.Server
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The exit code is set explicitly to 0 because each failure path below reports itself
            // only through Environment.ExitCode before returning.
            Environment.ExitCode = 0;
            LoggerSingleton.Instance.LogModes.Add(LogMode.None); // the log stays in memory and is exported on a crash

            ArgumentReader argumentReader = new ArgumentReader(args, '?');

            if(argumentReader.Arguments.Count < 6)
            {
                Environment.ExitCode = 1;
                LoggerSingleton.Instance.AddMessage(String.Format("Invalid number of arguments: {0}. {1} arguments required.", argumentReader.Arguments.Count, 6));
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            string endpointTag = argumentReader.GetStringParameter("EndpointTag", null);
            if(String.IsNullOrEmpty(endpointTag) || !Guid.TryParse(endpointTag, out Guid endpointTagId))
            {
                Environment.ExitCode = 2;
                LoggerSingleton.Instance.AddMessage("Invalid argument 'endpointTagValue'.");
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            Process parentProcess = null;
            // -1 is the fallback when the argument is absent. Any value of zero or below skips the
            // lookup and ends in exit code 3.
            int processId = argumentReader.GetIntParameter("ProcessId", -1);
            if(processId > 0)
            {
                try
                {
                    parentProcess = System.Diagnostics.Process.GetProcessById(processId);
                }
                catch(ArgumentException)
                {
                    parentProcess = null;
                }
            }

            if(parentProcess == null)
            {
                Environment.ExitCode = 3;
                LoggerSingleton.Instance.AddMessage("Invalid argument 'parentProcess'.");
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            int apiVersionValue = argumentReader.GetIntParameter("ApiVersion", -1);
            // Enum.TryParse accepts any numeric string, even one that matches no member, so
            // IsDefined is also needed. For example, the fallback -1 parses successfully but is
            // rejected here unless the enum defines -1.
            if(!Enum.TryParse(apiVersionValue.ToString(), out ApiVersion apiVersion) || !Enum.IsDefined(typeof(ApiVersion), apiVersion))
            {
                Environment.ExitCode = 4;
                LoggerSingleton.Instance.AddMessage("Invalid argument 'apiVersion'.");
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            int serviceTypeValue = argumentReader.GetIntParameter("ServiceType", -1);
            // The same two-step check as for the API version applies here, so an absent argument
            // (-1) or an undefined number both end with exit code 5.
            if(!Enum.TryParse(serviceTypeValue.ToString(), out ServiceType serviceType) || !Enum.IsDefined(typeof(ServiceType), serviceType))
            {
                Environment.ExitCode = 5;
                LoggerSingleton.Instance.AddMessage("Invalid argument 'serviceType'.");
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            string apiPath = argumentReader.GetStringParameter("ApiPath", null);
            if(String.IsNullOrEmpty(apiPath))
            {
                Environment.ExitCode = 6;
                LoggerSingleton.Instance.AddMessage("Invalid argument 'apiPath'.");
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            string language = argumentReader.GetStringParameter("Language", null);
            if(String.IsNullOrEmpty(language))
            {
                Environment.ExitCode = 7;
                LoggerSingleton.Instance.AddMessage("Invalid argument 'language'.");
                LoggerSingleton.Instance.AddMessage(String.Format("Leaving ConnectorService with ExitCode {0}.", Environment.ExitCode));
                return;
            }

            // An unrecognised culture name makes this constructor throw, instead of setting an
            // exit code as the checks above do.
            CultureInfo cultureInfo = new CultureInfo(language);

            // Translations are loaded before the handler starts, because the tray menu and dialogs
            // created later ask TranslationSingleton for their texts.
            TranslationSingleton.Setup();
            TranslationSingleton.ApplyLanguage(cultureInfo);

            ServiceAddress serviceAddress = new ServiceAddressFactory().CreateServiceAddress(serviceType, endpointTagId);

            ServiceProcessHandler serviceProcessHandler = new ServiceProcessHandler(parentProcess, serviceAddress, apiPath, apiVersion);
            // This call blocks for the lifetime of the service, so Main returns only after the
            // message loop ends.
            serviceProcessHandler.StartService();
        }
    }
}
