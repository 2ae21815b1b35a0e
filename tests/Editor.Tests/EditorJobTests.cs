/*
 * Runs the editor's jobs on the sample catalogue set up by EditorSession: creating an elevation
 * for a chosen suite, saving and reopening a position file, DXF, PDF and IFC exports, and a ribbon
 * command going through the version stack. It also covers dragging mullions, a horizontal cut,
 * licence locking in the system selection and the info page. Each test starts from CreateElevation
 * and attaches by hand the handlers the main window would attach. The exports share
 * ExportInformations, which bundles the construction, its cross-section lines, the user settings,
 * a file controller and the customization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text.RegularExpressions;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Telmelia.BIM.ELLELIA.WPF;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.ELLELIA.WPF.SystemSelector;
using Telmelia.BIM.Shared.Translations;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Editor.Tests
{
    /// <summary>
    /// The editor's jobs through its own code, up to where they reach WPF: the selection dialog, the main
    /// window and its file dialogs, and the message boxes are windows; everything behind them runs here.
    /// </summary>
    public sealed class EditorJobTests : EditorSession
    {
        [Fact]
        public void ChosenSuiteOpensAsOneFieldElevationOfTheLaunchSize()
        {
            // The launch size of 1200 by 1500 with the default single column gives one field.
            var construction = CreateElevation("AL70 Window", 1200, 1500);

            Assert.Equal("AL70 Window", construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Name);
            // CalculateAbsolutes resolves the stored field measures to absolute ones, and GetSize
            // returns their overall width and height.
            Assert.Equal(new Vector2(1200, 1500), construction.Size.CalculateAbsolutes().GetSize());
            Assert.Single(construction.RootGrid.Elements.OfType<Surface>());
        }

        [Fact]
        public void SavedPositionOpensAgainAsTheSameElevation()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1500);
            // A position opened from a file is saved back to it without the save dialog.
            string file = Path.Combine(Root, "Position.ELLELIA");
            // The empty file only has to exist; the save writes the elevation into it, and the
            // reopening below finds it there.
            File.WriteAllText(file, string.Empty);
            // Handing the path to the controller makes it the current file, which is the case the
            // comment above describes.
            var saving = new ConstructionFileController(construction, new CrossSectionLineContainer(), Startup, file);
            // The main window's check of the position name, which passes for a named position.
            saving.OnTryValidateFile += () => true;

            // A successful save also puts the file at the head of the recent files.
            Assert.True(saving.TrySaveFile());
            Assert.Equal(file, Startup.UserSettings.FileSettings.RecentFiles.First());

            // Opening: the main window's handler imports the file's elevation into its construction.
            var opened = new Construction();
            // With a null path this controller has no current file until the open below.
            var opening = new ConstructionFileController(opened, new CrossSectionLineContainer(), Startup, null);
            bool imported = false;
            // The handler runs inside TryOpenFileByFilename and records whether the import
            // succeeded. AskForSystem is the importer's fallback and fails the test if it is ever
            // called.
            opening.OnOpenedFile += argument => imported = new VerboseConstructionImporter(opened, Startup).ImportVerbose(
                argument.SimpleAsBimFileInformation.GetElevationFileInformation().GetElevationXml(), AskForSystem);

            Assert.True(opening.TryOpenFileByFilename(file));
            Assert.True(imported);
            Assert.Equal(file, opening.FileStatus!.FilePath);
            // Suite, size and the single field all match the elevation that was saved.
            Assert.Equal("AL70 Window", opened.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Name);
            Assert.Equal(new Vector2(1200, 1500), opened.Size.CalculateAbsolutes().GetSize());
            Assert.Single(opened.RootGrid.Elements.OfType<Surface>());
        }

        [Fact]
        public void RejectedOpenBecomesNeitherTheCurrentNorARecentFile()
        {
            string file = Path.Combine(Root, "Rejected.ELLELIA");
            // Writing a valid elevation straight to the file leaves the handler's rejection as the
            // point under test.
            SimpleAsBimFileWriter.ExportToFile(file, CreateElevation("AL70 Window", 1200, 1500), new CrossSectionLineContainer(),
                Startup.CustomizationModel, Startup.UserSettings);
            var opening = new ConstructionFileController(new Construction(), new CrossSectionLineContainer(), Startup, null);
            // The main window's handler rejects the entry when the user cancels the import.
            opening.OnOpenedFile += argument => argument.RejectFileEntry();

            Assert.False(opening.TryOpenFileByFilename(file));
            Assert.Null(opening.FileStatus);
            Assert.DoesNotContain(file, Startup.UserSettings.FileSettings.RecentFiles);
        }

        /// <summary>
        /// The file's suite stands in the catalogue, so the user is never asked for one.
        /// </summary>
        private static bool AskForSystem(Construction construction, out SystemContainer? systemContainer) =>
            throw new InvalidOperationException("The importer asked for a system.");

        [Theory]
        [InlineData(DxfExportTypes.GeneralView)]
        [InlineData(DxfExportTypes.Elevation)]
        [InlineData(DxfExportTypes.HorizontalSection)]
        [InlineData(DxfExportTypes.VerticalSection)]
        public void DxfExportWritesTheChosenDrawing(DxfExportTypes exportType)
        {
            // Each case exports a fresh 1200 by 1500 elevation, with the drawing type set through
            // the view model's DxfExport value.
            var settings = new DxfExportSettingsViewModel(ExportInformations(CreateElevation("AL70 Window", 1200, 1500)));
            settings.DxfExport.Value = exportType;
            // The file is named after the case, for example GeneralView.dxf.
            string file = Path.Combine(Root, exportType + ".dxf");

            settings.Export(file);

            string dxf = File.ReadAllText(file);
            Assert.Contains("ENTITIES", dxf);
            // With Multiline, ^ and $ match at each line, and \s* also absorbs a trailing carriage
            // return. A line holding only an entity name such as LINE therefore shows that at
            // least one entity was written.
            Assert.Matches(new Regex(@"^\s*(LINE|LWPOLYLINE|POLYLINE|HATCH|ARC|CIRCLE|INSERT)\s*$", RegexOptions.Multiline), dxf);
            // TrimEnd drops the final line break, so the file's last text must be EOF.
            Assert.EndsWith("EOF", dxf.TrimEnd());
        }

        [Fact]
        public void PdfReportHasAPageForThePositionAndOneForEachCut()
        {
            var informations = ExportInformations(CreateElevation("AL70 Window", 1200, 1500));
            var settings = new PdfExportSettingsViewModel(informations);
            settings.ExportPositionImage.Value = true;

            // The same settings are exported twice with only ExportCuts changed, so any page
            // difference comes from the cuts alone.
            settings.ExportCuts.Value = false;
            string withoutCuts = Path.Combine(Root, "WithoutCuts.pdf");
            settings.Export(withoutCuts);
            settings.ExportCuts.Value = true;
            string withCuts = Path.Combine(Root, "WithCuts.pdf");
            settings.Export(withCuts);

            Assert.StartsWith("%PDF-", File.ReadAllText(withoutCuts));
            // The overview page and the position image page; with cuts, one page more per section of the elevation.
            Assert.Equal(2, PageCount(withoutCuts));
            // The count with cuts is only bounded from below, not tied to an exact number of
            // sections.
            Assert.True(PageCount(withCuts) > 2);
        }

        [Fact]
        public void PdfReportIsWrittenWhenTheStoredPaperFormatIsNotOffered()
        {
            var informations = ExportInformations(CreateElevation("AL70 Window", 1200, 1500));
            // The stored format is PaperKind's integer value. With A3 stored, the test only asks
            // that a PDF is still written.
            informations.UserSettings.ExportSettings.PdfFormat = (int)System.Drawing.Printing.PaperKind.A3;
            string file = Path.Combine(Root, "A3.pdf");

            new PdfExportSettingsViewModel(informations).Export(file);

            Assert.StartsWith("%PDF-", File.ReadAllText(file));
        }

        /// <summary>
        /// Counts page objects: the negative lookahead rejects /Type /Pages, the page tree node,
        /// while both /Type/Page and /Type /Page match.
        /// </summary>
        private static int PageCount(string pdf) => Regex.Matches(File.ReadAllText(pdf), @"/Type\s*/Page(?!s)").Count;

        [Fact]
        public void IfcExportWritesTheDoorWithTheEnteredProject()
        {
            var construction = CreateElevation("AL75 Door", 1000, 2200);
            var surface = construction.RootGrid.Elements.OfType<Surface>().Single();
            // The surface becomes an inside left door, and any result except Failed is accepted.
            Assert.NotEqual(ChangeInformationType.Failed, new ChangeSashTypeConstructionCommand(construction, SashType.DoorInsideLeft, new[] { surface }).Execute());
            // The object initializer sets the project and building names after construction, and
            // the IFC below is searched for them.
            var settings = new IfcExportSettingsViewModel(ExportInformations(construction), Startup.LoginData.UserData)
            {
                ProjectName = "Sample project",
                BuildingName = "House",
            };
            string file = Path.Combine(Root, "Door.ifc");

            settings.Export(file);

            string ifc = File.ReadAllText(file);
            Assert.StartsWith("ISO-10303-21;", ifc);
            // A STEP file opens with ISO-10303-21; and names its schema, here IFC4.
            Assert.Contains("FILE_SCHEMA(('IFC4'));", ifc);
            // [^;]* keeps the match inside one entity, since each STEP entity ends at a semicolon,
            // so the name must be an argument of IFCPROJECT itself.
            Assert.Matches(new Regex(@"IFCPROJECT\([^;]*'Sample project'"), ifc);
            Assert.Matches(new Regex(@"IFCBUILDING\([^;]*'House'"), ifc);
            // A door elevation is exported as a window element (the editor's guess of the elevation type).
            Assert.Contains("IFCWINDOW(", ifc);
        }

        [Fact]
        public void IfcExportWritesAnOrdinaryWindowAsWindow()
        {
            // No project or building names are entered here, and the export still writes a window
            // element.
            var settings = new IfcExportSettingsViewModel(ExportInformations(CreateElevation("AL70 Window", 1200, 1500)), Startup.LoginData.UserData);
            string file = Path.Combine(Root, "Window.ifc");

            settings.Export(file);

            Assert.Contains("IFCWINDOW(", File.ReadAllText(file));
        }

        /// <summary>
        /// The cross-section lines are built anew for each export from the construction given, and
        /// the file controller gets a null path.
        /// </summary>
        private ExportInformationsModel ExportInformations(Construction construction) =>
            new(construction, CrossSectionLines(construction), Startup.UserSettings,
                new ConstructionFileController(construction, new CrossSectionLineContainer(), Startup, null), Startup.CustomizationModel);

        [Fact]
        public void RibbonCommandIsCommittedAndUndoneAndRedoneThroughTheVersionStack()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1500);
            // The main window's set-up: the elevation follows the construction, the selection lies on it, and
            // every state is a JSON snapshot on the version stack.
            var bridge = new ElevationBridge(construction);
            // Disposing the subscription at the end of the test detaches the evaluator from the
            // construction's transactions.
            using var evaluator = construction.TransactionHandler.Subscribe(new ConstructionEvaluator(bridge));
            // The full update fills the bridge's fenestration elements, which the selection below
            // is taken from.
            bridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            var statusHandler = new StatusHandler(bridge);
            // The stack keeps up to 100 steps, each a JSON snapshot of the construction made with
            // the database group.
            var versionStack = new VersionStack<string>(ConstructionVersionSource.CreateJsonBased(construction, Group), 100);
            // Setup comes before any commit, because the stack refuses a commit otherwise.
            versionStack.Setup(TranslatedText.FromString("Bereit"));
            var button = new RibbonButtonViewModel(TranslatedText.FromString("Paneel"), new TooltipViewModel(TranslatedText.Empty, TranslatedText.Empty));
            var controller = new FillingTypeRibbonController(new RibbonControllerContent(construction, statusHandler, bridge), button, FillingType.Panel);
            // As the main window evaluates a ribbon controller's command: a valid change is committed.
            controller.OnEvaluateConstruction += (command, message) =>
            {
                // Only a Valid result is committed; any other result leaves the stack as it was,
                // so one click yields at most one step.
                if (command.Execute() == ChangeInformationType.Valid)
                {
                    versionStack.Commit(message);
                }
            };
            // Registration happens before the click below, which is meant to reach the controller.
            controller.RegisterControlEvents();
            // Every filling element is selected, so the command applies to the elevation's only
            // field.
            statusHandler.Set(bridge.FenestrationElements.OfType<FillingElement>().ToList(), StatusType.Selected);
            // Reads the filling type of the only surface, so each check fails if the grid holds
            // more than one surface.
            FillingType Filling() => construction.RootGrid.Elements.OfType<Surface>().Single().GetFilling().FillingType;

            button.Clicked.Execute(null);

            Assert.Equal(FillingType.Panel, Filling());
            // One valid click made one commit: one step back restores Glass, the new elevation's
            // filling, and one step forward restores Panel.
            Assert.Equal(1, versionStack.StepsBackward);
            versionStack.StepBackward(1);
            Assert.Equal(FillingType.Glass, Filling());
            Assert.Equal(1, versionStack.StepsForward);
            versionStack.StepForward(1);
            Assert.Equal(FillingType.Panel, Filling());
        }

        [Fact]
        public void MullionDraggedSidewaysResizesTheFieldsBesideIt()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1500, columns: 2);
            var bridge = new ElevationBridge(construction);
            bridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            // The renderer's drag: the profiles under the pointer, one transaction per step.
            var mullion = bridge.FenestrationElements.OfType<ProfileElement>()
                .Where(profile => profile.StartConnection.Location.Origin.X == 1 && profile.EndConnection.Location.Origin.X == 1).ToList();
            // The resize runs inside a scoped transaction that is committed before the scope
            // closes.
            using (construction.TransactionHandler.CreateScoped("UpdateMeasure"))
            {
                // The pointer moves 50 to the right and 0 vertically.
                Assert.True(new ElevationResizeController(construction).TryResize(mullion, new System.Drawing.Point(50, 0),
                    ElevationResizeType.CreateWithAdaption, out _));
                construction.TransactionHandler.Commit();
            }

            // The numbers imply 1200 per column: after a drag of 50 the first field is 1250 and
            // the total stays 2400, so the second field shrinks to 1150.
            Assert.Equal(1250, construction.Size[FieldDirection.Width][0].Distance);
            Assert.Equal(new Vector2(2400, 1500), construction.Size.CalculateAbsolutes().GetSize());
        }

        [Fact]
        public void TwoMullionsDraggedTogetherMoveTheFieldBetweenThem()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1500, columns: 3);
            var bridge = new ElevationBridge(construction);
            bridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            // These are the vertical profiles at grid X 1 and 2, the two mullions of three
            // columns; requiring equal start and end X excludes horizontal profiles.
            var mullions = bridge.FenestrationElements.OfType<ProfileElement>().Where(profile => profile.StartConnection.Location.Origin.X is 1 or 2
                && profile.StartConnection.Location.Origin.X == profile.EndConnection.Location.Origin.X).ToList();
            using (construction.TransactionHandler.CreateScoped("UpdateMeasure"))
            {
                Assert.True(new ElevationResizeController(construction).TryResize(mullions, new System.Drawing.Point(50, 0),
                    ElevationResizeType.CreateWithAdaption, out _));
                construction.TransactionHandler.Commit();
            }

            // Both mullions move 50: the first field grows to 1250, the middle one keeps 1200 as
            // both its sides shift, and the last shrinks to 1150, keeping 3600 in total.
            Assert.Equal(new[] { 1250, 1200, 1150 }, Enumerable.Range(0, 3).Select(index => construction.Size[FieldDirection.Width][index].Distance));
        }

        [Fact]
        public void HorizontalSectionThroughAMullionShowsTheMullionAtItsPlace()
        {
            var construction = CreateElevation("AL70 Window", 1200, 1500, columns: 2);
            var mullion = construction.RootGrid.Elements.OfType<Edge>().Single(edge => edge.GetAlignment() == Alignment.Vertical && edge.StartNode.X == 1);
            // These are the block ids of the mullion's section, which are looked for among the
            // cut's blocks.
            var mullionBlocks = mullion.GetSection()!.Section.BlockRefs.Select(blockRef => blockRef.BlockId).ToList();
            // As the horizontal section view cuts along its line.
            var line = CrossSectionLines(construction).Items.Single(item => item.Alignment == Alignment.Horizontal);
            // The line's start and end are computed for the elevation's absolute size.
            line.GetSectionLineValues(construction.Size.CalculateAbsolutes().GetSize(), out var start, out var end, 1);

            var blocks = new CrossSectionBuilder(construction).BuildByCut(start, end);

            // With two 1200 fields the mullion axis lies at X 1200, so one of its blocks must span
            // that point.
            Assert.Contains(blocks, block => mullionBlocks.Contains(block.Id) && block.Elements.CalculateBoundings() is var bounds
                && bounds.P0.X < 1200 && bounds.P1.X > 1200);
        }

        [Fact]
        public void SystemSelectionOffersTheProtectedSuiteLockedToALoginWithoutLicence()
        {
            // The sample's "AL75 Door" is demo-only (protected), "AL70 Window" public.
            var unlicensed = new StartupInformations(LaunchMode.StandAlone, Group, new LoginData(UserData.CreateEmpty(), LicensingType.NoLicense, false),
                Root, new CustomizationModel(), Path.Combine(Root, "Settings"), Startup.UserSettings);
            // The suite lists SystemSelection hands its dialog (a WPF window, where its public calls end under Mono).
            var lists = (IReadOnlyList<SuiteDefinitionSelectionItem>)typeof(SystemSelection)
                .GetMethod("CreateSuiteDefinitionSelectionModels", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(new SystemSelection(unlicensed), null);
            var suites = lists.SelectMany(list => list.SuiteDefinitionSelectionModels).ToList();

            // Distinct collapses a suite listed in more than one list, and only the protected door
            // suite is locked.
            Assert.Equal(new[] { "AL75 Door" }, suites.Where(suite => suite.LockedByLicense).Select(suite => suite.SuiteDefinition.Item.Name).Distinct());
            Assert.Contains(suites, suite => suite.SuiteDefinition.Item.Name == "AL70 Window");
        }

        [Theory]
        [InlineData(LicensingType.Licensed, "Registriert")]
        [InlineData(LicensingType.NoLicense, "Unregistriert")]
        public void InfoPageShowsWhetherTheProgramIsRegistered(LicensingType licensingType, string text)
        {
            // The version info is read from the assembly file, and only the licensing type varies
            // between the cases.
            var info = new InfoViewModel(new CustomizationModel(), FileVersionInfo.GetVersionInfo(typeof(InfoViewModel).Assembly.Location), licensingType);

            Assert.Equal(text, info.LicenseInformation.Text);
        }
    }
}
