/*
 * Starts the connector server process and holds the ProcessLauncher that owns it. Launch either
 * finds the server executable relative to this assembly's folder or takes an explicit path, then
 * passes the endpoint tag, this process's id, the service type, API path, API version and culture
 * through an ArgumentWriter. Switches on the host's own command line decide whether extra debug
 * and resource-logging switches are added. While the launcher reports a positive process id, a new
 * Launch starts nothing and returns false with that id. Shutdown, or Dispose, releases the
 * launcher so a later Launch can start afresh.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Process;

namespace Telmelia.BIM.Revit.LogiDll.Client;

public sealed class ConnectorServiceProcessLauncher : IDisposable
{
    private readonly ServiceType _serviceType;
    private readonly Guid _endpointTag;
    private ProcessLauncher? _processLauncher;
    private readonly string _apiPath;
    private readonly CultureInfo _languageType;
    private readonly ApiVersion _apiVersion;

    public ConnectorServiceProcessLauncher(ServiceType serviceType, Guid endpointTag, string apiPath, CultureInfo languageType, ApiVersion apiVersion)
    {
        // Enum.IsDefined rejects integers cast to ApiVersion that match no named member.
        if (!Enum.IsDefined(typeof(ApiVersion), apiVersion))
            throw new InvalidEnumArgumentException(nameof(apiVersion), (int) apiVersion, typeof(ApiVersion));
        _apiVersion = apiVersion;
        _apiPath = apiPath ?? throw new ArgumentNullException(nameof(apiPath));
        _languageType = languageType ?? throw new ArgumentNullException(nameof(languageType));
        _serviceType = serviceType;
        _endpointTag = endpointTag;
    }
    public bool Launch(out int? processId)
    {
        string assemblyLocation = typeof(ConnectorServiceProcessLauncher).Assembly.Location;
        // GetDirectoryName returns null for a root path, which is turned into an exception here.
        string assemblyDirectory = Path.GetDirectoryName(assemblyLocation) ?? throw new DirectoryNotFoundException("assemblyLocation");
        // GetFullPath resolves the "..", so the server is looked for in an ApiConnector folder
        // that sits beside this assembly's folder.
        string executable = Path.GetFullPath(Path.Combine(assemblyDirectory, @"..\ApiConnector\Telmelia.BIM.Revit.LogiDll.Server.exe"));
        return Launch(executable, out processId);
    }

    public bool Launch(string executable, out int? processId)
    {
        if (executable == null)
            throw new ArgumentNullException(nameof(executable));

        if (!File.Exists(executable))
            throw new FileNotFoundException(nameof(executable), executable);

        // The launcher is created lazily and kept between calls, so its process id shows whether a
        // process is already running.
        if (_processLauncher == null)
        {
            _processLauncher = new ProcessLauncher();
        }
        else
        {
            // A positive id counts as already running: the existing id is returned with false and
            // no second process is started.
            if (_processLauncher.ProcessId > 0)
            {
                processId = _processLauncher.ProcessId;
                return false;
            }
        }

        int currentProcessId = Environment.ProcessId;
        int serviceType = (int)_serviceType;
        int apiVersion = (int)_apiVersion;

        ArgumentWriter argumentWriter = new ArgumentWriter('?');
        // Format "N" writes the Guid as 32 hex digits without hyphens or braces.
        argumentWriter.AddStringParameter(@"EndpointTag", _endpointTag.ToString("N"));
        argumentWriter.AddIntParameter(@"ProcessId", currentProcessId);
        argumentWriter.AddIntParameter(@"ServiceType", serviceType);
        argumentWriter.AddStringParameter(@"ApiPath", _apiPath);
        argumentWriter.AddIntParameter(@"ApiVersion", apiVersion);
        argumentWriter.AddStringParameter(@"Language", _languageType.ToString());

        // Upper-casing every argument of the host process makes the switch checks
        // case-insensitive, so "/orgadebug" also matches.
        var argumentList = Environment.GetCommandLineArgs().Select(parameter => parameter.ToUpperInvariant()).ToList();
        var debug = argumentList.Contains(@"/ORGADEBUG".ToUpperInvariant());
        if (debug)
        {
            argumentWriter.AddParameter(@"/NOCOPYLOCAL");
            argumentWriter.AddParameter(@"/WINSTARTDEBUG");
            argumentWriter.AddParameter(@"/REPORTS");
            argumentWriter.AddParameter(@"/DEBUGREPORTS");
            argumentWriter.AddParameter(@"/DEBUG");
            // The settings-file argument is added only when that file exists on this machine.
            if (File.Exists(@"C:\development\git\logipath.ini"))
            {
                argumentWriter.AddParameter(@"pp:C:\development\git\logipath.ini");
            }
        }
        LoggerSingleton.Instance.AddMessage("ApiConnector-DebugMode: " + debug);
        var logResources = argumentList.Contains(@"/LOGRESOURCES".ToUpperInvariant());
        if (logResources)
        {
            argumentWriter.AddParameter(@"/LOGRESOURCES");
        }
        LoggerSingleton.Instance.AddMessage("ApiConnector-LogResources: " + logResources);
        
        // The full argument chain is logged before launching, so the exact command line is
        // recorded even if the launch fails.
        LoggerSingleton.Instance.AddMessage("ApiConnector-Parameter: " + argumentWriter.AsParameterChain());
        LoggerSingleton.Instance.AddMessage("ApiConnector-Executable: " + executable);
        bool result = _processLauncher.Launch(executable, argumentWriter);
        // The id is read back even when the launch fails, so the out value reflects whatever the
        // launcher now reports.
        processId = _processLauncher.ProcessId;
        return result;
    }

    public void Shutdown()
    {
        if (_processLauncher == null)
            return;
        // Disposing and then clearing the launcher makes a second Shutdown a no-op and lets Launch
        // create a new one.
        _processLauncher.Dispose();
        _processLauncher = null;
    }

    public void Dispose()
    {
        Shutdown();
    }
}
