/*
 * Runs the built connector server against program folders that ConnectorServer makes in the temp
 * folder, either directly with a command line or through ApiServiceBridge, which launches it. The
 * tests cover the exit codes for bad command lines and a whole client session of connecting,
 * projects, elevations and export. They also cover importing an element written as B2L and the
 * server's shutdown when its parent process dies. Each session test records the server's process
 * id from Ping. In its finally block it disposes the bridge, waits for that process to end and
 * then removes the files it made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.LogiDll.Client;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Xunit;

namespace LogiDll.Tests
{
    /// <summary>
    /// Shares the connector server collection, so no two of these tests run at the same time.
    /// </summary>
    [Collection(ConnectorServerCollection.Name)]
    public sealed class ConnectorServerTests
    {
        /// <summary>
        /// Each row pairs an expected exit code with a KEY?value command line that is wrong in one
        /// way. Row 1 lacks LANGUAGE, row 2 has a tag that is not a Guid, row 3 names a parent that
        /// has exited, row 4 has API version 7, row 5 service type 9, row 6 an empty API path, and
        /// row 7 an empty language plus an unknown OTHER key.
        /// </summary>
        public static IEnumerable<object[]> InvalidArguments()
        {
            var tag = "ENDPOINTTAG?" + Guid.NewGuid().ToString("N");
            // The test process itself is the parent, so the parent check on its own would pass.
            var parent = "PROCESSID?" + Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
            var apiPath = "APIPATH?" + Path.GetTempPath();
            yield return new object[] { 1, $"{tag} {parent} SERVICETYPE?1 {apiPath} APIVERSION?2" };
            yield return new object[] { 2, $"ENDPOINTTAG?no-guid {parent} SERVICETYPE?1 {apiPath} APIVERSION?2 LANGUAGE?de-DE" };
            yield return new object[] { 3, $"{tag} PROCESSID?{EndedProcessId()} SERVICETYPE?1 {apiPath} APIVERSION?2 LANGUAGE?de-DE" };
            yield return new object[] { 4, $"{tag} {parent} SERVICETYPE?1 {apiPath} APIVERSION?7 LANGUAGE?de-DE" };
            yield return new object[] { 5, $"{tag} {parent} SERVICETYPE?9 {apiPath} APIVERSION?2 LANGUAGE?de-DE" };
            yield return new object[] { 6, $"{tag} {parent} SERVICETYPE?1 APIPATH? APIVERSION?2 LANGUAGE?de-DE" };
            yield return new object[] { 7, $"{tag} {parent} SERVICETYPE?1 {apiPath} APIVERSION?2 LANGUAGE? OTHER?1" };
        }

        /// <summary>
        /// Runs the true command to its end and returns its id, so the PROCESSID argument names no
        /// live process. The true command must be on the PATH.
        /// </summary>
        private static int EndedProcessId()
        {
            using (var process = Process.Start(new ProcessStartInfo("true") { UseShellExecute = false })!)
            {
                process.WaitForExit();
                return process.Id;
            }
        }

        [Theory]
        [MemberData(nameof(InvalidArguments))]
        public void ServerRefusesInvalidArgumentsWithItsExitCode(int exitCode, string arguments)
        {
            using (var server = ConnectorServer.Start(arguments))
            {
                // A server that accepts its arguments keeps running, so after 20 seconds it is
                // killed rather than left behind, and the test fails.
                if (!server.WaitForExit(20000))
                {
                    server.Kill();
                    Assert.Fail("The server started despite invalid arguments.");
                }
                // Distinct codes show which check refused the command line.
                Assert.Equal(exitCode, server.ExitCode);
            }
        }

        /// <summary>
        /// The plug-in's part: the bridge launches the server, connects and works with projects and
        /// elevations of the LogiKal program behind it.
        /// </summary>
        [Theory]
        [InlineData(ApiVersion.V2, ImageType.Wmf)]
        [InlineData(ApiVersion.V3, ImageType.Png)]
        public void ClientSessionWorksThroughTheLaunchedServer(ApiVersion apiVersion, ImageType previewType)
        {
            // A V2 folder holds a copy of the library that the server loads; a V3 folder holds
            // only an empty WinStart.exe.
            var apiPath = ConnectorServer.CreateApiDirectory(apiVersion);
            var bridge = new ApiServiceBridge(new ConnectorServiceWrapper(apiPath, apiVersion, ServiceType.NetTcp, new CultureInfo("de-DE")));
            // Stays 0 if the first call fails before the server answers.
            var serverProcessId = 0;
            string exportFile = null;
            try
            {
                var ping = ConnectorServer.Within(() => bridge.Ping());
                serverProcessId = ping.ProcessId;
                // A process id other than the test's own shows that the calls cross into the
                // launched server.
                Assert.NotEqual(Process.GetCurrentProcess().Id, serverProcessId);

                // Every function is off until the API is connected; unknown names are not supported at all.
                Assert.Equal(FeatureSupport.Unsupported, ConnectorServer.Within(() => bridge.FeatureSupported("CreateProject")).FeatureSupport);
                // The test expects WasConnected to report the state before the call: false here,
                // and true on DisconnectApi at the end.
                Assert.False(ConnectorServer.Within(() => bridge.ConnectApi()).WasConnected);
                Assert.Equal(FeatureSupport.Supported, ConnectorServer.Within(() => bridge.FeatureSupported("CreateProject")).FeatureSupport);
                // An unknown function name comes back with its name and NotSupported, a different
                // value from the Unsupported seen before connecting.
                var unknown = ConnectorServer.Within(() => bridge.FeatureSupported("NoSuchFunction"));
                Assert.Equal("NoSuchFunction", unknown.FeatureName);
                Assert.Equal(FeatureSupport.NotSupported, unknown.FeatureSupport);

                var created = ConnectorServer.Within(() => bridge.CreateProject()).ProjectData;
                Assert.NotEqual(Guid.Empty, created.ProjectGuid);
                // SelectProject is expected to hand back the project just created.
                Assert.Equal(created.ProjectGuid, ConnectorServer.Within(() => bridge.SelectProject()).ProjectData.ProjectGuid);
                var project = ConnectorServer.Within(() => bridge.GetProject(created.ProjectGuid)).ProjectData;
                Assert.Equal(created.ProjectName, project.ProjectName);
                // An unknown project Guid yields null ProjectData rather than an error.
                Assert.Null(ConnectorServer.Within(() => bridge.GetProject(Guid.NewGuid())).ProjectData);

                // A new elevation in a fresh project is numbered "1" and has one instance.
                var elevation = Assert.Single(ConnectorServer.Within(() => bridge.CreateElevation(project.ProjectGuid)).ElevationData);
                Assert.Equal(project.ProjectGuid, elevation.ProjectData.ProjectGuid);
                Assert.Equal("1", elevation.Number);
                Assert.Single(elevation.ElevationInstanceData);

                // Read back once its input of elements is done: finished, with a preview.
                var projectElevation = new ProjectElevation { ProjectGuid = project.ProjectGuid, ElevationGuid = elevation.ElevationGuid };
                var read = Assert.Single(ConnectorServer.Within(() => bridge.GetElevation(new[] { projectElevation })).ElevationData);
                Assert.Equal(elevation.ElevationGuid, read.ElevationGuid);
                Assert.Equal(elevation.Number, read.Number);
                Assert.True(read.IsFinished);
                // The preview format follows the API version given by the InlineData rows: WMF for
                // V2 and PNG for V3.
                Assert.Equal(previewType, read.PreviewImage.ImageType);
                Assert.NotEmpty(read.PreviewImage.ImageContent);

                var export = ConnectorServer.Within(() => bridge.ExportL2B(new[] { projectElevation }));
                // No failures come back as null, not as an empty list.
                Assert.Null(export.ElevationExportFailures);
                // Exporting one elevation gives one archive file, which is deleted in the finally
                // block.
                exportFile = Assert.Single(export.Filenames);
                using (var archive = ZipFile.OpenRead(exportFile))
                {
                    // Reads a whole archive entry as text; the reader disposes the entry stream.
                    string Text(ZipArchiveEntry entry)
                    {
                        using (var reader = new StreamReader(entry.Open()))
                        {
                            return reader.ReadToEnd();
                        }
                    }

                    // The "B" format writes the Guid with braces and hyphens, the form the export
                    // file is expected to hold.
                    Assert.Contains(project.ProjectGuid.ToString("B"), Text(archive.GetEntry("LogiKalExport.xml")));
                    // The elevation's Guid may be in any entry, so every entry is searched.
                    Assert.Contains(archive.Entries, entry => Text(entry).Contains(elevation.ElevationGuid.ToString("B")));
                }

                Assert.True(ConnectorServer.Within(() => bridge.DisconnectApi()).WasConnected);
            }
            finally
            {
                // Disposing the bridge is expected to end the server. Waiting up to 10 seconds for
                // that frees the port for the next test in the collection before the folders are
                // removed.
                bridge.Dispose();
                ConnectorServer.WaitForExit(serverProcessId);
                if (exportFile != null)
                {
                    File.Delete(exportFile);
                }
                ConnectorServer.DeleteApiDirectory(apiPath);
            }
        }

        /// <summary>
        /// The export elevation job's part: the element as the plug-in writes it to B2L (its outline with X along the
        /// width, Y along the height) comes back from LogiKal as an elevation of the element's width and height.
        /// </summary>
        [Fact]
        public void ImportB2L_KeepsTheElementsWidthAndHeight()
        {
            var apiPath = ConnectorServer.CreateApiDirectory(ApiVersion.V3);
            var bridge = new ApiServiceBridge(new ConnectorServiceWrapper(apiPath, ApiVersion.V3, ServiceType.NetTcp, new CultureInfo("de-DE")));
            var serverProcessId = 0;
            try
            {
                serverProcessId = ConnectorServer.Within(() => bridge.Ping()).ProcessId;
                // The connect result is not checked here; the session test covers it.
                ConnectorServer.Within(() => bridge.ConnectApi());
                var project = ConnectorServer.Within(() => bridge.CreateProject()).ProjectData;

                // The same level identifier goes into the document's level list and is used as the
                // element's level.
                var level = new ElementIdentifier(311, "l-311", "EG");
                var document = new ElementDocument(Guid.NewGuid(), new ElementProject(new ElementIdentifier(1, "p-1", "Projekt"), "Rathaus",
                    "", "", "", "", "", "", "", "", ""), new[] { new ElementLevel(level, 0, 0) });
                // The element gets the sizes 2100 and 1050. Below, the imported elevation must be
                // 1050 wide and 2100 high.
                var element = new FenestrationElement<string>("window", document, ElementClassification.Window, new ElementIdentifier(501, "e-501", "Fenster"),
                    ElementIdentifier.Empty, new ElementIdentifier(40, "t-40", "Typ"), level, new ElementIdentifier(41, "f-41", "Familie"), ElementIdentifier.Empty,
                    new UnknownElementOrigin(), "M1", "T1", 2100, 1050, Guid.Empty, Guid.Empty, "", "", 1);
                byte[] b2L;
                using (var stream = new MemoryStream())
                {
                    // Builds the B2L archive in memory with one generic shape builder; the bytes
                    // are sent to the server unchanged.
                    new ElevationZipExporter<string>(new ElevationXmlExporter<string>(new IElevationShapeBuilder<string>[] { new GenericElevationShapeBuilder<string>() }))
                        .WriteToStream(stream, new ElevationXmlElement<string>(element, true));
                    b2L = stream.ToArray();
                }

                // One element gives exactly one imported elevation.
                var imported = Assert.Single(ConnectorServer.Within(() => bridge.ImportB2L(project.ProjectGuid, b2L)).ElevationData);
                Assert.Equal((1050d, 2100d), (imported.Width, imported.Height));
            }
            finally
            {
                bridge.Dispose();
                ConnectorServer.WaitForExit(serverProcessId);
                ConnectorServer.DeleteApiDirectory(apiPath);
            }
        }

        [Fact]
        public void ServerEndsWhenItsParentProcessEnds()
        {
            var apiPath = ConnectorServer.CreateApiDirectory(ApiVersion.V3);
            // The same tag goes into the command line in N format and into the client address, so
            // the client reaches this server.
            var endpointTag = Guid.NewGuid();
            // A sleep process serves as the parent and is killed mid-test. The sleep command must
            // be on the PATH.
            using (var parent = Process.Start(new ProcessStartInfo("sleep", "120") { UseShellExecute = false })!)
            using (var server = ConnectorServer.Start($"ENDPOINTTAG?{endpointTag:N} PROCESSID?{parent.Id} SERVICETYPE?1 APIPATH?{apiPath} APIVERSION?3 LANGUAGE?de-DE"))
            {
                try
                {
                    // It answers while its parent lives ...
                    var address = new ServiceAddressFactory().CreateServiceAddress(ServiceType.NetTcp, endpointTag);
                    // The proxy can only be created while the server listens. It is closed at
                    // once, since only reachability is checked.
                    Assert.True(new ConnectorClientFactory().TryCreateServiceProxy(address, out var client));
                    client!.Close();

                    // ... and goes when the parent goes.
                    parent.Kill();
                    // The server gets 20 seconds to notice that its parent is gone.
                    Assert.True(server.WaitForExit(20000), "The server outlived its parent process.");
                }
                finally
                {
                    // Either process still running is killed, so a failed assertion leaves neither
                    // behind.
                    if (!server.HasExited)
                    {
                        server.Kill();
                    }
                    if (!parent.HasExited)
                    {
                        parent.Kill();
                    }
                    ConnectorServer.DeleteApiDirectory(apiPath);
                }
            }
        }
    }
}
