// The plug-in's part of the LogiDll connector, as a script for Mono's csharp shell (see the README):
// the bridge launches the connector server from ../ApiConnector/, connects it to the LogiKal program
// in API_PATH (V3: a folder with WinStart.exe) and works with a project and an elevation.
using System.Globalization;
using Telmelia.BIM.Revit.LogiDll.Client;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

var apiPath = Environment.GetEnvironmentVariable("API_PATH");
var bridge = new ApiServiceBridge(new ConnectorServiceWrapper(apiPath, ApiVersion.V3, ServiceType.NetTcp, new CultureInfo("de-DE")));
Console.WriteLine("server process: " + bridge.Ping().ProcessId);
Console.WriteLine("connected before: " + bridge.ConnectApi().WasConnected);
var project = bridge.CreateProject().ProjectData;
Console.WriteLine("selected project: " + bridge.SelectProject().ProjectData.ProjectName);
Console.WriteLine("project: " + bridge.GetProject(project.ProjectGuid).ProjectData.ProjectName);
var created = bridge.CreateElevation(project.ProjectGuid).ElevationData[0];
var elevation = new ProjectElevation { ProjectGuid = project.ProjectGuid, ElevationGuid = created.ElevationGuid };
Console.WriteLine("elevation: " + bridge.GetElevation(new[] { elevation }).ElevationData[0].Number);
Console.WriteLine("exported: " + bridge.ExportL2B(new[] { elevation }).Filenames[0]);
Console.WriteLine("was connected: " + bridge.DisconnectApi().WasConnected);
bridge.Dispose();
