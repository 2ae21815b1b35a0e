/*
 * Writes the plug-in's definition XML path to the current user's registry and starts the plug-in
 * on a German-language application. It then prints the ribbon the plug-in built and collects its
 * push buttons. Each chosen button's command runs against a new metric project document, and the
 * program prints the result and, for jobs that did not succeed, where they stopped. It shuts the
 * plug-in down last. PrintRibbon hands the button list to the job loop, and the logger's entry
 * count is read before each job so that only that job's entries are searched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.Example
{
    /// <summary>
    /// Does Revit's part on the Revit stand-in: registers the plug-in XML, starts the plug-in, prints the ribbon it
    /// built, presses its buttons on a new project document and shuts the plug-in down.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// One key serves as both the registry value name and the active add-in id of the UI
        /// application, so the two uses stay in step.
        /// </summary>
        private static readonly Guid ConfigurationKey = new Guid("{B6A209AA-08FB-4B84-93CF-7E06336B6AF2}");

        /// <summary>
        /// The exit code is 0 on every path, even when jobs fail. The arguments only choose which
        /// buttons run.
        /// </summary>
        private static int Main(string[] args)
        {
            // Revit's installer part: the plug-in finds its XML through a value named by its configuration key.
            var pluginXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "PluginDefinition.xml");
            using (var installations = Registry.CurrentUser.CreateSubKey(@"Software\NORDATOR\RevitPluginHandler\Installations"))
            {
                // The "B" format writes the GUID in lowercase hex inside braces, so the value name
                // is the braced form of the key.
                installations.SetValue(ConfigurationKey.ToString("B"), pluginXml);
            }

            var application = new Application { Language = LanguageType.German };
            var controlledApplication = new UIControlledApplication(application);
            var plugin = new RevitPluginApplication();

            // OnStartup has to run before PrintRibbon, because the tabs, panels and buttons read
            // there exist only once startup has built them.
            Console.WriteLine($"OnStartup: {plugin.OnStartup(controlledApplication)}");
            var buttons = PrintRibbon(controlledApplication);

            var document = application.NewProjectDocument(UnitSystem.Metric);
            var uiApplication = new UIApplication(application)
            {
                ActiveUIDocument = new UIDocument(document),
                ActiveAddInId = new AddInId(ConfigurationKey, "Telmelia BIM"),
            };

            Console.WriteLine();
            Console.WriteLine($"Jobs on a new project document (active view: {document.ActiveView.Name}):");
            // With no arguments, every collected button runs in ribbon order. Otherwise a button
            // runs only if its text matches an argument, ignoring case, so the argument "export"
            // picks a button labelled "Export".
            foreach (var button in buttons.Where(button => args.Length == 0 || args.Contains(button.ItemText, StringComparer.OrdinalIgnoreCase)))
            {
                // An unavailable button is reported and skipped without running its command, so it
                // adds no log entries.
                if (!RibbonCommandInvoker.IsAvailable(button, uiApplication))
                {
                    Console.WriteLine($"  {button.ItemText,-36} not available here");
                    continue;
                }

                // This is the count before the job, so Skip(logged) below looks only at entries
                // added from here on.
                var logged = LoggerSingleton.Instance.LogEntryCount;
                var result = RibbonCommandInvoker.Execute(button, uiApplication, out var message);
                Console.WriteLine($"  {button.ItemText,-36} {result}{(string.IsNullOrEmpty(message) ? string.Empty : ": " + message)}");

                // Where a job that did not succeed stopped: the last exception the plug-in logged, the one the job ended
                // with (its crash report holds the rest; a job may log and retry on its way, e.g. pinging the server).
                var stop = LoggerSingleton.Instance.LogEntries.Skip(logged).LastOrDefault(entry => entry.Priority == LoggerPriority.Exception);
                if (result != Result.Succeeded && stop != null)
                    Console.WriteLine($"  {string.Empty,-36} ended at: {FirstLines(stop.Message)}");
            }

            Console.WriteLine();
            Console.WriteLine($"OnShutdown: {plugin.OnShutdown(controlledApplication)}");
            return 0;
        }

        /// <summary>
        /// Splits the message on CR and LF, drops empty lines, joins the first two lines with a
        /// space and appends the first trimmed line starting with "at " in parentheses. For
        /// example, "Failed\r\nInner\r\n   at A.B()" becomes "Failed Inner (at A.B())".
        /// </summary>
        private static string FirstLines(string message)
        {
            var lines = message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var at = lines.FirstOrDefault(line => line.TrimStart().StartsWith("at ", StringComparison.Ordinal))?.Trim();
            return $"{string.Join(" ", lines.Take(2))}{(at == null ? string.Empty : " (" + at + ")")}";
        }

        /// <summary>
        /// Tabs without panels are not printed. A split button adds its child buttons but not
        /// itself, a push button adds itself, and other item kinds are neither printed nor
        /// collected.
        /// </summary>
        private static List<PushButton> PrintRibbon(UIControlledApplication application)
        {
            var buttons = new List<PushButton>();
            foreach (var tab in application.GetRibbonTabNames())
            {
                var panels = application.GetRibbonPanels(tab);
                if (panels.Count == 0)
                    continue;

                Console.WriteLine($"Tab '{tab}'");
                foreach (var panel in panels)
                {
                    Console.WriteLine($"  Panel '{panel.Title}'");
                    foreach (var item in panel.GetItems())
                    {
                        // The stacked marker is worked out for every item but printed only for
                        // plain push buttons.
                        var stacked = item.IsStacked ? " (stacked)" : string.Empty;
                        switch (item)
                        {
                            case SplitButton splitButton:
                                Console.WriteLine($"    Split button '{item.ItemText}'");
                                foreach (var child in splitButton.GetItems())
                                {
                                    Console.WriteLine($"      Button '{child.ItemText}' -> {child.ClassName}");
                                    buttons.Add(child);
                                }
                                break;
                            case PushButton pushButton:
                                Console.WriteLine($"    Button '{item.ItemText}'{stacked} -> {pushButton.ClassName}");
                                buttons.Add(pushButton);
                                break;
                        }
                    }
                }
            }

            return buttons;
        }
    }
}
