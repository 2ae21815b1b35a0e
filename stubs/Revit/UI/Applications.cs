// Stand-in for the Autodesk Revit API (not the real library): the UI side of the Revit session (the application at
// start-up with its ribbon, the running application and its active document).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The application an external application's OnStartup/OnShutdown gets. It records the ribbon tabs and panels the
    /// add-in creates; a host reads them back with <see cref="GetRibbonTabNames"/> and <see cref="GetRibbonPanels(string)"/>.
    /// </summary>
    public class UIControlledApplication
    {
        /// <summary>The tab panels land on when no tab is named.</summary>
        private const string AddInsTabName = "Add-Ins";

        private readonly List<string> _tabs = new List<string> { AddInsTabName };
        private readonly List<(string Tab, RibbonPanel Panel)> _panels = new List<(string, RibbonPanel)>();

        /// <summary>Stand-in: the host starting the session creates this and hands it to OnStartup.</summary>
        public UIControlledApplication(Application application)
        {
            ControlledApplication = new ControlledApplication(application ?? throw new ArgumentNullException(nameof(application)));
        }

        public ControlledApplication ControlledApplication { get; }

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName))
                throw new ArgumentNullException(nameof(tabName));
            if (_tabs.Contains(tabName))
                throw new Exceptions.ArgumentException($"The tab '{tabName}' already exists.");

            _tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!_tabs.Contains(tabName))
                throw new Exceptions.ArgumentException($"The tab '{tabName}' does not exist.");
            if (string.IsNullOrEmpty(panelName))
                throw new ArgumentNullException(nameof(panelName));
            if (_panels.Any(entry => entry.Tab == tabName && entry.Panel.Name == panelName))
                throw new Exceptions.ArgumentException($"The tab '{tabName}' already has a panel '{panelName}'.");

            var panel = new RibbonPanel(panelName);
            _panels.Add((tabName, panel));
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) =>
            _panels.Where(entry => entry.Tab == tabName).Select(entry => entry.Panel).ToList();

        /// <summary>Stand-in: the tabs of the ribbon in the order they were created ("Add-Ins" first).</summary>
        public IReadOnlyList<string> GetRibbonTabNames() => _tabs.ToList();
    }

    /// <summary>The running Revit session as commands see it.</summary>
    public class UIApplication
    {
        public UIApplication(Application application)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public Application Application { get; }

        /// <summary>The document the user works in; the host sets it (Revit: the active window).</summary>
        public UIDocument ActiveUIDocument { get; set; }

        /// <summary>The handle of Revit's main window; the stand-in has no window.</summary>
        public IntPtr MainWindowHandle => IntPtr.Zero;

        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty, string.Empty);
    }
}
