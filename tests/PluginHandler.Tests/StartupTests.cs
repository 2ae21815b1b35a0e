/*
 * Tests run against the one shared plug-in session. They check that start-up succeeds and drops
 * stale registrations, and that the plug-in XML builds the ribbon with its panels, stacks and
 * split button. Each button must map to its own slot command, and each slot must resolve to a
 * built-in job. Pressing a button must run its job, a failing availability check must leave at
 * most one crash report, and some jobs must be unavailable in a drafting view. Since every test
 * shares the plug-in's static state, each test gets a fresh project document before it runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Xunit;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// Joins the collection whose fixture is the single PluginSession, so xUnit injects that one
    /// instance and runs these tests one after another with the other session tests.
    /// </summary>
    [Collection(PluginSessionCollection.Name)]
    public sealed class StartupTests
    {
        private readonly PluginSession _session;

        public StartupTests(PluginSession session)
        {
            _session = session;
            // xUnit builds a new instance for every test, so this gives each test a new active
            // document whose active view is a floor plan. Without it, the drafting view made
            // active in Jobs_AreRefusedInViewsWherePlacementIsNotAllowed would carry over into
            // later tests.
            _session.NewDocument();
        }

        [Fact]
        public void Startup_BuildsTheRibbonFromThePluginXml_AndDropsStaleRegistrations()
        {
            Assert.Equal(Result.Succeeded, _session.StartupResult);
            // The session moved the user's other values aside and added its own key plus one whose
            // XML path points into a folder that was never created. Start-up must have removed
            // that second one.
            using (var installations = Registry.CurrentUser.OpenSubKey(@"Software\NORDATOR\RevitPluginHandler\Installations"))
            {
                // Exactly one value name must be left: the session's own key, in braced "B"
                // format.
                Assert.Equal(new[] { _session.ConfigurationKey.ToString("B") }, installations.GetValueNames());
            }

            var panels = _session.ControlledApplication.GetRibbonPanels("Telmelia BIM");
            // Panel order follows the plug-in XML.
            Assert.Equal(new[] { "ELLELIA", "LogiKal", "File", "Extras" }, panels.Select(panel => panel.Title));

            var logiKal = panels[1].GetItems();
            // Only these four items are stacked, and they come in this order.
            Assert.Equal(new[] { "Log in", "Log out", "Select project", "Deselect project" }, logiKal.Where(item => item.IsStacked).Select(item => item.ItemText));
            Assert.True(logiKal.Single(item => item.ItemText == "Deselect project").IsFollowedBySeparator);
            // Assert.IsType both checks the type and returns the item cast to SplitButton for the
            // next assertions.
            var split = Assert.IsType<SplitButton>(logiKal.Single(item => item is SplitButton));
            Assert.Equal(new[] { "New elevation", "Elevation from element price list" }, split.GetItems().Select(button => button.ItemText));
            // The first member of the split button is the one shown as current.
            Assert.Equal("New elevation", split.CurrentButton.ItemText);

            // Every button runs a slot command of its own, which also answers whether it is available.
            var buttons = _session.Buttons.ToList();
            // Buttons flattens split buttons into their members, so the two split members count as
            // two of the 20.
            Assert.Equal(20, buttons.Count);
            // Twenty distinct class names means no two buttons share a slot command.
            Assert.Equal(20, buttons.Select(button => button.ClassName).Distinct().Count());
            Assert.All(buttons, button =>
            {
                // Reflection names a nested type with '+', so each class name must be a
                // SlotCommand… type nested in SlotCommandDefinitions.
                Assert.StartsWith(typeof(SlotCommandDefinitions).FullName + "+SlotCommand", button.ClassName);
                // The same slot class also answers availability, so the button's availability
                // class must equal its command class.
                Assert.Equal(button.ClassName, button.AvailabilityClassName);
                // Revit loads the slot classes from the file path given here, so it must be the
                // location of the assembly that holds SlotCommandBase.
                Assert.Equal(typeof(SlotCommandBase).Assembly.Location, button.AssemblyName);
            });
        }

        /// <summary>
        /// One row for each of the 20 buttons. Each row gives the caption, the StaticCommandMode
        /// its slot must resolve to, and the type name of the job the factory builds for that mode.
        /// </summary>
        [Theory]
        [InlineData("New element", StaticCommandMode.SimpleAsBimCreateElevation, "SimpleAsBimCreateElevationCommand")]
        [InlineData("Edit element", StaticCommandMode.SimpleAsBimEditElevation, "SimpleAsBimEditElevationCommand")]
        [InlineData("Log in", StaticCommandMode.ApiLogin, "ApiLoginCommand")]
        [InlineData("Log out", StaticCommandMode.ApiLogout, "ApiLogoutCommand")]
        [InlineData("Select project", StaticCommandMode.ApiSelectProject, "ApiSelectProjectCommand")]
        [InlineData("Deselect project", StaticCommandMode.ApiDeselectProject, "ApiDeselectProjectCommand")]
        [InlineData("Create project", StaticCommandMode.ApiCreateProject, "ApiCreateProjectCommand")]
        [InlineData("New elevation", StaticCommandMode.ApiCreateElevation, "ApiCreateElevationCommand")]
        [InlineData("Elevation from element price list", StaticCommandMode.ApiCreateEplElevation, "ApiCreateEplElevationCommand")]
        [InlineData("Import elevations", StaticCommandMode.ApiImportElevation, "ApiImportElevationCommand")]
        [InlineData("Edit elevation", StaticCommandMode.ApiEditElevation, "ApiEditElevationCommand")]
        [InlineData("Export elevation", StaticCommandMode.ApiExportElevation, "ApiExportElevationCommand")]
        [InlineData("Synchronize", StaticCommandMode.ApiSynchronizeElevations, "ApiSynchronizeCommand")]
        [InlineData("Split elevations", StaticCommandMode.ApiSplitElevations, "ApiSplitElevationsCommand")]
        [InlineData("Import file", StaticCommandMode.L2B, "FileImportCommand")]
        [InlineData("Export file", StaticCommandMode.B2L, "FileExportCommand")]
        [InlineData("Create callouts", StaticCommandMode.CreateCallouts, "CalloutCommand")]
        [InlineData("Create schedule", StaticCommandMode.CreateSchedule, "ScheduleCommand")]
        [InlineData("Settings", StaticCommandMode.PluginSettings, "SettingsCommand")]
        [InlineData("About", StaticCommandMode.PluginInformation, "LicenseCommand")]
        public void SlotCommand_ResolvesToItsBuiltInJob(string caption, StaticCommandMode mode, string job)
        {
            // throwOnError is true, so a class name with no matching type fails the test with an
            // exception instead of yielding null.
            var slot = typeof(SlotCommandBase).Assembly.GetType(_session.Button(caption).ClassName, true);
            // The registry maps the slot type to its command model, which for these buttons must
            // be a static model rather than some other kind.
            var command = Assert.IsType<StaticCommandModel>(PluginHandlerSingleton.Instance.ResolveType(slot).CommandModel);
            Assert.Equal(mode, command.Mode);
            // Only the simple type name of the created job is compared.
            Assert.Equal(job, StaticCommandFactory.InstantiateCommand(command.Mode).GetType().Name);
        }

        [Fact]
        public void PressedButton_RunsItsJobThroughTheSlot()
        {
            // The callout job asks the user to pick linked elements in the floor plan; nobody picks (Esc).
            Assert.Equal(Result.Cancelled, _session.Press("Create callouts", out var stop));
            // A null stop means the plug-in logged no exception while the job ran; the Cancelled
            // result came from the empty pick.
            Assert.Null(stop);
            // Exactly one selection prompt shows that the job asked the user to pick once.
            Assert.Single(_session.UiDocument.Selection.Prompts);
        }

        [Fact]
        public void FailingAvailabilityCheck_IsReportedOnce_NotOnEveryPoll()
        {
            // A slot no button uses resolves to no job, so its check fails each time Revit polls it.
            var reports = EnvironmentPathManager.GetPluginCrashReportsDirectory(true);
            // Passing true creates the crash-report directory if needed. Counting its files first
            // means reports left by earlier tests don't count.
            var before = Directory.GetFiles(reports).Length;
            // This slot exists in SlotCommandDefinitions but no button is wired to it.
            var slot = new SlotCommandDefinitions.SlotCommand1000();
            for (var poll = 0; poll < 3; poll++)
            {
                Assert.False(slot.IsCommandAvailable(_session.UiApplication, null));
                Thread.Sleep(10);
            }

            // Three failed polls may add at most one report; one report per poll would give three.
            Assert.True(Directory.GetFiles(reports).Length - before <= 1);
        }

        [Fact]
        public void Jobs_AreRefusedInViewsWherePlacementIsNotAllowed()
        {
            // In the new document's floor plan all three jobs are available.
            Assert.True(_session.IsAvailable("New element"));
            Assert.True(_session.IsAvailable("Import file"));
            Assert.True(_session.IsAvailable("Create callouts"));

            ViewDrafting draftingView;
            using (var transaction = new Transaction(_session.Document, "drafting view"))
            {
                transaction.Start();
                // Takes the first view family type of the Drafting family; First throws if the
                // document has none.
                draftingView = ViewDrafting.Create(_session.Document, _session.Document.CollectElements<ViewFamilyType>().First(type => type.ViewFamily == ViewFamily.Drafting).Id);
                transaction.Commit();
            }

            // Making the drafting view active is the only change, so the three refusals that
            // follow come from the view type alone.
            _session.UiDocument.ActiveView = draftingView;
            Assert.False(_session.IsAvailable("New element"));
            Assert.False(_session.IsAvailable("Import file"));
            Assert.False(_session.IsAvailable("Create callouts"));
        }
    }
}
