using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Shared.Logging;
using Xunit;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// The plug-in keeps its session in static singletons and, like Revit, starts once per process (under Mono a
    /// second start in one process fails: the slot reflection meets the WPF types the first start could not load);
    /// so all its tests share one session and run one after the other.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class PluginSessionCollection : ICollectionFixture<PluginSession>
    {
        public const string Name = "Plug-in session";
    }

    /// <summary>
    /// Revit's part: registers the shipped plug-in XML under the current user (only this one, next to a stale entry;
    /// the user's other registrations are put back afterwards), starts the plug-in on the Revit stand-in, opens
    /// project documents and presses ribbon buttons; disposing shuts the plug-in down.
    /// </summary>
    public sealed class PluginSession : IDisposable
    {
        private const string InstallationsKey = @"Software\NORDATOR\RevitPluginHandler\Installations";

        private readonly Dictionary<string, object> _otherInstallations = new Dictionary<string, object>();
        private readonly RevitPluginApplication _plugin = new RevitPluginApplication();

        private readonly DateTime _started = DateTime.Now;

        public static string ShippedPluginXml => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "PluginDefinition.xml");

        public PluginSession()
        {
            using (var installations = Registry.CurrentUser.CreateSubKey(InstallationsKey))
            {
                foreach (var name in installations.GetValueNames())
                {
                    _otherInstallations[name] = installations.GetValue(name);
                    installations.DeleteValue(name);
                }

                installations.SetValue(ConfigurationKey.ToString("B"), ShippedPluginXml);
                installations.SetValue(StaleRegistration, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "PluginDefinition.xml"));
            }

            Application = new Application { Language = LanguageType.English_USA };
            ControlledApplication = new UIControlledApplication(Application);
            StartupResult = _plugin.OnStartup(ControlledApplication);
            UiApplication = new UIApplication(Application) { ActiveAddInId = new AddInId(ConfigurationKey, "Telmelia BIM") };
            NewDocument();
        }

        /// <summary>A registration whose XML is gone.</summary>
        public string StaleRegistration { get; } = Guid.NewGuid().ToString("B");

        public Guid ConfigurationKey { get; } = Guid.NewGuid();

        public Application Application { get; }

        public UIControlledApplication ControlledApplication { get; }

        public Result StartupResult { get; }

        public Document Document => UiDocument.Document;

        public UIDocument UiDocument => UiApplication.ActiveUIDocument;

        /// <summary>Opens a new project document (a level, its floor plan as the active view) as the active one.</summary>
        public Document NewDocument()
        {
            UiApplication.ActiveUIDocument = new UIDocument(Application.NewProjectDocument(UnitSystem.Metric));
            return Document;
        }

        public UIApplication UiApplication { get; }

        /// <summary>A wall in the active document, where the user clicks to place windows (from the origin along X unless <paramref name="end"/> is given).</summary>
        public Wall AddWall(XYZ end = null)
        {
            using (var transaction = new Transaction(Document, "wall"))
            {
                transaction.Start();
                var wall = Wall.Create(Document, Line.CreateBound(XYZ.Zero, end ?? new XYZ(20, 0, 0)), Document.CollectElements<WallType>().First(type => type.Kind == WallKind.Basic).Id,
                    Document.CollectElements<Level>().Single().Id, 10, 0, false, false);
                transaction.Commit();
                return wall;
            }
        }

        /// <summary>The settings the plug-in keeps for this registration (read at start-up, written at shut-down).</summary>
        public EnvironmentSettings Settings => PluginHandlerSingleton.Instance.Single(registration => registration.ConfigurationKey == ConfigurationKey).EnvironmentSettings;

        public IEnumerable<RibbonPanel> Panels => ControlledApplication.GetRibbonTabNames().SelectMany(tab => ControlledApplication.GetRibbonPanels(tab));

        public IEnumerable<PushButton> Buttons =>
            Panels.SelectMany(panel => panel.GetItems()).SelectMany(item => item is SplitButton split ? split.GetItems() : new[] { item as PushButton }).Where(button => button != null);

        public PushButton Button(string caption) => Buttons.Single(button => button.ItemText == caption);

        public bool IsAvailable(string caption) => RibbonCommandInvoker.IsAvailable(Button(caption), UiApplication);

        /// <summary>Presses a button; <paramref name="stop"/> is the first exception the plug-in logged meanwhile (where the job stopped).</summary>
        public Result Press(string caption, out string stop)
        {
            var logged = LoggerSingleton.Instance.LogEntryCount;
            var result = RibbonCommandInvoker.Execute(Button(caption), UiApplication, out _);
            stop = LoggerSingleton.Instance.LogEntries.Skip(logged).FirstOrDefault(entry => entry.Priority == LoggerPriority.Exception)?.Message;
            return result;
        }

        /// <summary>
        /// A WPF window (or its view model, which holds WPF images) is where a job stops under Mono, which has no WPF:
        /// the job fails there for want of PresentationFramework / PresentationCore (once a type failed to load for
        /// want of them, Mono reports it as an invalid type); <paramref name="at"/> is the job's method that got there.
        /// </summary>
        public static void AssertStoppedAtWpf(string stop, string at)
        {
            Assert.NotNull(stop);
            Assert.Matches("Could not load (file or assembly|type of field).*Presentation(Framework|Core)|TypeLoadException:\\s+Invalid type", stop);
            Assert.Contains(at, stop);
        }

        public void Dispose()
        {
            if (PluginHandlerSingleton.HasInstance)
                _plugin.OnShutdown(ControlledApplication);

            using (var installations = Registry.CurrentUser.CreateSubKey(InstallationsKey))
            {
                installations.DeleteValue(ConfigurationKey.ToString("B"), false);
                installations.DeleteValue(StaleRegistration, false);
                foreach (var installation in _otherInstallations)
                    installations.SetValue(installation.Key, installation.Value);
            }

            var settingsDirectory = EnvironmentPathManager.GetPluginSettingsDirectory(ConfigurationKey, false);
            if (Directory.Exists(settingsDirectory))
                Directory.Delete(settingsDirectory, true);

            // The crash reports the plug-in wrote for the jobs that stopped at a WPF window.
            var crashReports = EnvironmentPathManager.GetPluginCrashReportsDirectory(false);
            if (Directory.Exists(crashReports))
            {
                foreach (var report in new DirectoryInfo(crashReports).GetFiles().Where(file => file.CreationTime >= _started))
                    report.Delete();
            }
        }
    }
}
