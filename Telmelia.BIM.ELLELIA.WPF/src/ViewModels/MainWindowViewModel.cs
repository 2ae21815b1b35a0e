/*
 * Connects the main window to one construction model: it builds the shared helpers (elevation
 * bridge, status handler, clipboard handler, version stack), creates the child view models and
 * wires every ribbon button, toggle, keyboard shortcut and file event to an action. Every edit of
 * the construction goes through EvaluateConstructionCommand or through a scoped transaction
 * followed by a version-stack commit, so undo and redo see each change. The class observes three
 * sources: construction transactions (which clear the status), status changes (which refresh the
 * ribbon tabs) and version-stack notifications (which update the file-changed flag, status message
 * and ribbon). Closing is a three-way decision (close, keep open, or record a dialog result for a
 * hosting application) made by ShowCloseDialog. Dispose releases the subscriptions taken in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;
using Telmelia.BIM.ELLELIA.Exchange.Geogebra;
using Telmelia.BIM.ELLELIA.Exchange.XsdValidation;
using Telmelia.BIM.ELLELIA.Renderer.Skia;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.ELLELIA.WPF.SystemSelector;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.Shared.Windows.Dialogs;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class MainWindowViewModel : NotifyingObject, IObserver<ConstructionArgument>, IObserver<StatusHandlerArguments>, IObserver<VersionArgument<string>>, IDisposable
    {
        /// <summary>
        /// The model every command, controller and observer in this class reads and changes; it is
        /// never replaced, only its payloads are.
        /// </summary>
        private readonly Construction _construction;
        /// <summary>
        /// Built from the construction in the constructor and shared with the status handler,
        /// renderer and ribbon controllers; the ConstructionEvaluator subscribed to the transaction
        /// handler also holds it.
        /// </summary>
        private readonly ElevationBridge _elevationBridge;
        private readonly StatusHandler _statusHandler;
        private readonly ClipBoardHandler _clipBoardHandler;
        private readonly StartupInformations _startupInformations;
        private readonly ConstructionFileController _constructionFileController;
        /// <summary>
        /// Undo/redo history of string snapshots, taken from a JSON-based version source over the
        /// construction. It is the single place where Commit, StepForward, StepBackward and
        /// StepCurrent are called, and this class observes it.
        /// </summary>
        private readonly VersionStack<string> _versionStack;
        
        /// <summary>
        /// Bound by the view: Closing expects a CancelEventArgs parameter and KeyDown a
        /// KeyEventArgs parameter, both read in the handlers attached in the constructor.
        /// </summary>
        public RelayCommand Closing { get; } = new RelayCommand();
        public RelayCommand KeyDown { get; } = new RelayCommand();

        public ObservableObject<string> WindowTitle { get; } = new ObservableObject<string>(string.Empty);
        public ObservableObject<byte[]?> WindowIcon { get; } = new ObservableObject<byte[]?>(null);
        public ObservableObject<TranslatedText?> StatusMessage { get; } = new ObservableObject<TranslatedText?>(null);
        /// <summary>
        /// Stays null while the window is open in its normal state; once TryCloseDialog or
        /// CloseDialogHosted sets it, OnClosing no longer cancels the close.
        /// </summary>
        public ObservableObject<bool?> DialogResult { get; } = new ObservableObject<bool?>(default);

        /// <summary>
        /// Holds every controller added through RegisterRibbonController, so a perspective,
        /// symbol-view or suite change can recreate or update all of them in one call.
        /// </summary>
        private readonly RibbonControllerGroup _ribbonControllerGroup = new RibbonControllerGroup();
        
        /// <summary>
        /// Set by the status observer's OnNext when a selection status arrives and cleared by its
        /// OnCompleted after the ribbon refresh, so several selection notifications in one batch
        /// cause a single refresh.
        /// </summary>
        private bool _statusHandlerSelectionChanged;

        /// <summary>
        /// Commit message passed to the version stack's Setup at start-up and after each successful
        /// file import.
        /// </summary>
        private readonly TranslatedText _textConstructionReady = new TranslatedText(() => GlobalTranslation.Instance.Tx("Bereit"));

        /// <summary>
        /// Subscription handles kept only so Dispose can end them; the logger handle stays null
        /// outside debug sessions.
        /// </summary>
        private IDisposable? _evaluatorUnsubscriber;
        private IDisposable? _elevationUpdateLoggerUnsubscriber;
        
        private IDisposable? _statusUnsubscriber;
        private IDisposable? _constructionUnsubscriber;
        private IDisposable? _heatTransferDataUnsubscriber;
        private IDisposable? _versionStackUnsubscriber;
        
        private IDisposable? _colorSelectionUnsubscriber;

        /// <summary>
        /// Order matters here: the helpers must exist before the child view models that receive
        /// them, the ribbon needs the version stack and perspective model, and the version stack is
        /// subscribed before Setup and before the final full elevation update. Each of the four
        /// parameters is required and a null one throws ArgumentNullException.
        /// </summary>
        public MainWindowViewModel(StartupInformations startupInformation, Construction construction,
            CrossSectionLineContainer crossSectionLines, ConstructionFileController constructionFileController)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
            _startupInformations = startupInformation ?? throw new ArgumentNullException(nameof(startupInformation));
            _constructionFileController = constructionFileController ?? throw new ArgumentNullException(nameof(constructionFileController));

            // The cross-section lines are not stored; they are only handed on to the renderer and
            // backstage view models below.
            if (crossSectionLines == null)
            {
                throw new ArgumentNullException(nameof(crossSectionLines));
            }

            _elevationBridge = new ElevationBridge(_construction);
            // Construction transactions reach a ConstructionEvaluator that holds the bridge; the
            // returned handle lets Dispose end this subscription.
            _evaluatorUnsubscriber = _construction.TransactionHandler.Subscribe(new ConstructionEvaluator(_elevationBridge));
            // The update logger is attached only for debug sessions, so the handle is null
            // otherwise and Dispose skips it through the null-conditional call.
            _elevationUpdateLoggerUnsubscriber = _startupInformations.LoginData.DebugSession
                ? _elevationBridge.Subscribe(new UpdateElementLogger<FenestrationElement>())
                : null;

            _clipBoardHandler = new ClipBoardHandler(_construction);
            
            _statusHandler = new StatusHandler(_elevationBridge);
            // This view model observes the status handler; selection notifications end up in
            // UpdateStatusTabs through the OnCompleted handler below.
            _statusUnsubscriber = _statusHandler.Subscribe(this);

            Closing.OnExecute += OnClosing;
            KeyDown.OnExecute += OnKeyClicked;
            
            PerspectiveViewData = new PerspectiveViewModel(_startupInformations.UserSettings);
            // A perspective change rebuilds the ribbon controllers and renderer with the new
            // perspective but keeps the symbol view stored in the user settings.
            PerspectiveViewData.OnChangedPerspective += ((sender, objectInterchangedArguments) =>
            {
                RecreateUserInterface(objectInterchangedArguments.ReplacingObject, GetSymbolView());
            });
            
            HeatTransferData = new HeatTransferViewModel(_construction);
            _heatTransferDataUnsubscriber = _construction.TransactionHandler.Subscribe(HeatTransferData);

            // The icon is only assigned when the program icon yields an image; otherwise
            // WindowIcon keeps its initial null.
            if (_startupInformations.ProgramIcon.TryGetImage(out byte[]? imageBuffer)) {
                WindowIcon.Value = imageBuffer;
            }
            
            _versionStack = new VersionStack<string>(
                ConstructionVersionSource.CreateJsonBased(construction, _startupInformations.DataAccessorContainerGroup),
                100);

            RibbonData = new RibbonViewModel(_versionStack, PerspectiveViewData);
            // The renderer gets the same construction, status handler, bridge and version stack as
            // the rest of this class, and its initial view state comes from the user settings
            // before any ribbon event can change it.
            RendererViewData = new RendererViewModel(_construction, _statusHandler, _elevationBridge, crossSectionLines, _versionStack,
                _startupInformations.UserSettings, _startupInformations.LoginData.DebugSession);
            RendererViewData.Renderer.SymbolView = GetSymbolView();
            RendererViewData.SetSectionPerspective(GetSectionPerspective());
            RendererViewData.SetCompleteGlazing(_startupInformations.UserSettings.GeneralSettings.CrossSectionGlassComplete);
            RendererViewData.SetCrossSectionLine(_startupInformations.UserSettings.GeneralSettings.CrossSectionLine);
            RendererViewData.UpdateCrossSectionLines();

            // The forward and backward buttons step one version at a time without a guard here;
            // their IsEnabled state is kept in step with the stack's step counts in
            // UpdateUserInterface.
            RibbonData.StartData.System.Clicked.OnExecute += (_, _) => ChangeSystemDialog();
            RibbonData.StartData.GridSizeData.SelectedField += OnChangeGridSize;
            RibbonData.StartData.VersionStepForward.Clicked.OnExecute += (_, _) => _versionStack.StepForward(1);
            RibbonData.StartData.VersionStepBackward.Clicked.OnExecute += (_, _) => _versionStack.StepBackward(1);
            // The accept/abort page group is shown only when launched in hosted mode; accept
            // validates the position name and sets a true dialog result, abort runs the normal
            // close dialog.
            RibbonData.StartData.ShowModePageGroup.Value = _startupInformations.LaunchMode == LaunchMode.Hosted;
            RibbonData.StartData.AcceptProgress.Clicked.OnExecute += (_, _) => CloseDialogHosted();
            RibbonData.StartData.AbortProgress.Clicked.OnExecute += (_, _) => TryCloseDialog();
            RibbonData.StartData.EditElevationInformation.Clicked.OnExecute += (_, _) => EditElevationInformation();
            RibbonData.StartData.EditWallSection.Clicked.OnExecute += (_, _) => EditWallSection();
            RibbonData.StartData.ShowColorSelection.OnExecute += (_, _) => ShowColorSelection();
            RibbonData.StartData.LiftAndSlideTemplateData.LiftAndSlideChanged += OnLiftAndSlideChanged;
            RibbonData.StartData.LiftAndSlideVariantData.LiftAndSlideChanged += OnLiftAndSlideChanged;
            
            RibbonData.DisplayData.EditParameter.Clicked.OnExecute += delegate { };
            // Each toggle gets its stored setting before its handler is attached, so this initial
            // assignment cannot run the handler and write the setting back.
            RibbonData.DisplayData.GlassViewModeComplete.Value = _startupInformations.UserSettings.GeneralSettings.CrossSectionGlassComplete;
            RibbonData.DisplayData.GlassViewModeComplete.OnValueChanged += OnGlassViewModeChanged;
            RibbonData.DisplayData.ShowCrossSectionLineViewMode.Value = _startupInformations.UserSettings.GeneralSettings.CrossSectionLine;
            RibbonData.DisplayData.ShowCrossSectionLineViewMode.OnValueChanged += OnCrossSectionViewModeChanged;

            // The debug tab is visible only in debug sessions; all handlers below are attached
            // regardless.
            RibbonData.DebugData.IsVisible.Value = _startupInformations.LoginData.DebugSession;
            RibbonData.DebugData.ShowLogViewer.OnExecute += (_, _) =>
            {
                LogViewerDialogViewFactory.ShowDialog(LoggerSingleton.Instance);
            };
            RibbonData.DebugData.ShowConstructionXml.OnExecute += (_, _) => OnShowConstructionXml();
            RibbonData.DebugData.ShowVersionStackCurrent.OnExecute += (_, _) => OnShowVersionStackCurrent();
            RibbonData.DebugData.CheckConstruction.OnExecute += (_, _) => new ConstructionValidationController(_construction).CheckConstruction();
            RibbonData.DebugData.OpenSectionViewer.OnExecute += (_, _) => OnOpenSectionViewer();
            RibbonData.DebugData.ClearDatabaseCaches.OnExecute += (_, _) => OnClearDatabaseCachesDebug();
            
            RibbonData.DebugData.RedrawElevationRenderer.OnExecute += (_, _) => _elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            RibbonData.DebugData.BenchmarkElevationRenderer.OnExecute += OnRecreateRenderingsBenchmark;
            RibbonData.DebugData.ShowSingleBoundingboxesEnabled.OnValueChanged += DrawSingleBoundingboxes;
            RibbonData.DebugData.ShowCompleteBoundingboxEnabled.OnValueChanged += DrawCompleteBoundingbox;
            RibbonData.DebugData.ShowProfileDebugCutsExterior.OnValueChanged += (_, arguments) =>
            {
                RendererViewData.Renderer.ShowProfileDebugCutsExterior = arguments.ReplacingObject;
            };
            RibbonData.DebugData.ShowProfileDebugCutsInterior.OnValueChanged += (_, arguments) =>
            {
                RendererViewData.Renderer.ShowProfileDebugCutsInterior = arguments.ReplacingObject;
            };
            
            // One controller serves the four 3D debug entries; the Generated and Simplified
            // buttons differ only in the third argument, false for Generated and true for
            // Simplified.
            var debug3DXmlController = new Debug3DXmlController(_startupInformations.CustomizationDirectory);
            RibbonData.DebugData.Show3DXmlGenerated.OnExecute += (_, _) => debug3DXmlController.OpenText(_construction, GetSymbolView(), false, false);
            RibbonData.DebugData.Show3DXmlSimplified.OnExecute += (_, _) => debug3DXmlController.OpenText(_construction, GetSymbolView(), true, false);
            RibbonData.DebugData.ShowDebug3DGenerated.OnExecute += (_, _) => debug3DXmlController.Visualize(_construction, GetSymbolView(), false, false);
            RibbonData.DebugData.ShowDebug3DSimplified.OnExecute += (_, _) => debug3DXmlController.Visualize(_construction, GetSymbolView(), true, false);
            RibbonData.DebugData.ShowGeogebra.OnExecute += (_, _) => OnShowGeogebra();
            RibbonData.DebugData.CreateObjMtlGenerated.OnExecute += (_, _) => new WaveFrontController(GetSymbolView(), false, false).CreateWaveFront(_construction);
            RibbonData.DebugData.CreateObjMtlSimplified.OnExecute += (_, _) => new WaveFrontController(GetSymbolView(), true, false).CreateWaveFront(_construction);
            RibbonData.DebugData.ValidateConstructionXml.OnExecute += (_, _) => ValidateConstructionXml();
            
            // The ribbon mode follows the current suite's content, and one RibbonRecreationData
            // built from the stored perspective and symbol view fills every controller registered
            // below.
            var elevationGridPayload = _construction.ElevationGridPayload;
            RibbonData.SetRibbonMode(elevationGridPayload.SystemContainer.Suite.Item.SuiteContent);
            var recreationData = new RibbonRecreationData(GetSectionPerspective(), GetSymbolView());
            // Bundles the construction, status handler and bridge so each ribbon controller works
            // on the same shared objects as this class.
            var ribbonControllerContent = new RibbonControllerContent(_construction, _statusHandler, _elevationBridge);
            
            RegisterRibbonController(recreationData, new BaseProfileRibbonController(ribbonControllerContent, RibbonData.StartData.BaseProfileSource));
            RegisterRibbonController(recreationData, new FillingAssignmentRibbonController(ribbonControllerContent, RibbonData.StartData.FillingSource));
            
            // One controller class serves all four color slots; the ColorSelectionType argument
            // decides which exterior or interior, base or insertion color it edits.
            RegisterRibbonController(recreationData, new ProfileColorTypeRibbonController(ribbonControllerContent, RibbonData.StartData.BaseColorOutside, ColorSelectionType.Exterior));
            RegisterRibbonController(recreationData, new ProfileColorTypeRibbonController(ribbonControllerContent, RibbonData.StartData.BaseColorInside, ColorSelectionType.Interior));
            RegisterRibbonController(recreationData, new ProfileColorTypeRibbonController(ribbonControllerContent, RibbonData.StartData.InsertionColorOutside, ColorSelectionType.ExteriorInsertion));
            RegisterRibbonController(recreationData, new ProfileColorTypeRibbonController(ribbonControllerContent, RibbonData.StartData.InsertionColorInside, ColorSelectionType.InteriorInsertion));
            RegisterRibbonController(recreationData, new ProfileColorLockRibbonController(ribbonControllerContent, RibbonData.StartData.ColorSelectionLockSource));
            
            RegisterRibbonController(recreationData, new SplitInsertionRibbonController(ribbonControllerContent, RibbonData.InsertionData.SplitInsertion));
            RegisterRibbonController(recreationData, new ConnectInsertionRibbonController(ribbonControllerContent, RibbonData.InsertionData.ConnectInsertion));
            
            RegisterRibbonController(recreationData, new SashProfileRibbonController(ribbonControllerContent, RibbonData.InsertionData.SashProfileSource));
            RegisterRibbonController(recreationData, new BottomProfileRibbonController(ribbonControllerContent, RibbonData.InsertionData.BottomProfileSource));

            // The glass and panel buttons use the same controller class, told apart by the
            // FillingType passed in.
            RegisterRibbonController(recreationData, new FillingTypeRibbonController(ribbonControllerContent, RibbonData.InsertionData.FillingGlass, FillingType.Glass));
            RegisterRibbonController(recreationData, new FillingTypeRibbonController(ribbonControllerContent, RibbonData.InsertionData.FillingPanel, FillingType.Panel));
            
            RegisterRibbonController(recreationData, new DoubleCasementTypeRibbonController(ribbonControllerContent, RibbonData.InsertionData.DoubleCasementTypes));
            RegisterRibbonController(recreationData, new DoubleCasementProfileRibbonController(ribbonControllerContent, RibbonData.InsertionData.DoubleCasementProfileSource));
            
            RegisterRibbonController(recreationData, new InsertionTypeRibbonController(ribbonControllerContent, RibbonData.InsertionData.InsertionTypes));

            // These controllers share _clipBoardHandler with the Ctrl+C and Ctrl+V shortcuts, so
            // copying by button and pasting by key, or the other way round, use the same clipboard
            // content.
            RegisterRibbonController(recreationData, new ClipBoardCopyRibbonController(ribbonControllerContent, RibbonData.InsertionData.CopyInsertionProperties, _clipBoardHandler));
            RegisterRibbonController(recreationData, new ClipBoardPasteRibbonController(ribbonControllerContent, RibbonData.InsertionData.PasteInsertionProperties, _clipBoardHandler));

            RibbonData.DebugData.DrawElevationDebugElements.OnValueChanged += (_, arguments) =>
            {
                RendererViewData.Renderer.ShowDebugElements = arguments.ReplacingObject;
            };

            RibbonData.DebugData.DrawSectionDebugElements.OnValueChanged += (_, arguments) =>
            {
                RendererViewData.HorizontalCrossSection.SetDrawDebugElements(arguments.ReplacingObject);
                RendererViewData.VerticalCrossSection.SetDrawDebugElements(arguments.ReplacingObject);
            };
            
            // After an open or save the file controller calls back here to import the file or
            // refresh the view, and before it accepts a file it asks ValidateElevationInformation,
            // which may open the position editor.
            _constructionFileController.OnOpenedFile += OnFileControllerOpenedFile;
            _constructionFileController.OnSavedFile += OnFileControllerSavedFile;
            _constructionFileController.OnTryValidateFile += ValidateElevationInformation;

            MainWindowBackstageData =
                new MainWindowBackstageViewModel(_construction, crossSectionLines, _startupInformations, _constructionFileController);

            // The backstage "new" entry runs the same path as Ctrl+N.
            MainWindowBackstageData.NewViewData.Clicked.OnExecute += delegate { CreateNewPosition(); };
            // A symbol-view change keeps the stored perspective and rebuilds the ribbon and
            // renderer with the new symbol view.
            MainWindowBackstageData.SettingsViewData.OpeningSymbolView.OnValueChanged += (sender, arguments) =>
            {
                RecreateUserInterface(GetSectionPerspective(), arguments.ReplacingObject);
            };
            
            // The ribbon and tab state are filled once before the version stack and transaction
            // subscriptions exist.
            UpdateUserInterface();
            UpdateStatusTabs();

            // Subscribing before Setup means any notification Setup raises already reaches this
            // observer.
            _versionStackUnsubscriber = _versionStack.Subscribe(this);
            _versionStack.Setup(_textConstructionReady);
            
            _constructionUnsubscriber = _construction.TransactionHandler.Subscribe(this);
            _colorSelectionUnsubscriber =
                _construction.ColorSelection.Subscribe(new ColorSelectionNotificator(_construction));

            // A language change refreshes the title and ribbon content so translated texts are
            // rebuilt.
            GlobalTranslation.ChangedTranslation += delegate { UpdateUserInterface(); };
            
            // A full elevation update draws the start state, and then every data cache except the
            // current suite's container is dropped.
            _elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            _startupInformations.DataAccessorContainerGroup.ClearCachesExcept(elevationGridPayload.SystemContainer.Suite.DataAccessorContainer.UniqueIdentifier);
        }

        /// <summary>
        /// The perspective is stored in the user settings as a number and cast to the enum on each
        /// read, so a setting change takes effect on the next call.
        /// </summary>
        private SectionPerspective GetSectionPerspective()
        {
            return (SectionPerspective)_startupInformations.UserSettings.GeneralSettings.PerspectiveView;
        }

        private SymbolView GetSymbolView()
        {
            return (SymbolView)_startupInformations.UserSettings.GeneralSettings.OpeningSymbolView;
        }

        /// <summary>
        /// The evaluate event is hooked first so any command the controller raises runs through
        /// EvaluateConstructionCommand; events are registered and content filled before the
        /// controller joins the group that later recreates and updates it.
        /// </summary>
        private void RegisterRibbonController<T>(
            RibbonRecreationData recreationData,
            RibbonController<T> ribbonController) where T : NotifyingObject
        {
            ribbonController.OnEvaluateConstruction += EvaluateConstructionCommand;
            ribbonController.RegisterControlEvents();
            ribbonController.RecreateControlContent(recreationData);
            
            _ribbonControllerGroup.Controllers.Add(ribbonController);
        }

        /// <summary>
        /// Checks the exported construction XML; a valid result returns quietly and only a failure
        /// shows the error text in a message box.
        /// </summary>
        private void ValidateConstructionXml()
        {
            var xmlFilesValidator = new XmlFilesValidator(_construction, _startupInformations.UserSettings.GeneralSettings.HeatTransferCalculation);
            if (xmlFilesValidator.IsConstructionXmlValid(out string errorMessage))
            {
                return;
            }

            CustomMessageBox.Show(errorMessage, string.Empty, false);
        }

        /// <summary>
        /// Private set so Dispose can drop the reference after disposing it.
        /// </summary>
        public RendererViewModel RendererViewData { get; private set; }
        public RibbonViewModel RibbonData { get; }
        public MainWindowBackstageViewModel MainWindowBackstageData { get; }
        public HeatTransferViewModel HeatTransferData { get; }
        public PerspectiveViewModel PerspectiveViewData { get; }

        /// <summary>
        /// Keyboard dispatcher: keys are ignored while the renderer is busy or when the event is
        /// already handled. status starts true and is set false on every branch that does not take
        /// the key, so Handled is set only for shortcuts that were acted on.
        /// </summary>
        private void OnKeyClicked(object sender, EventArgs eventArgs)
        {
            if (!RendererViewData.IsIdling())
            {
                return;
            }
            
            // The relay-command parameter must be a KeyEventArgs; any other parameter makes these
            // casts throw.
            var arguments = (ExecuteRelayCommandEventArgs)eventArgs;
            var keyEventArguments = (KeyEventArgs)arguments.Parameter!;
            if (keyEventArguments.Handled)
            {
                return;
            }

            bool status = true;
            switch (keyEventArguments.Key)
            {
                case Key.C:
                    // Ctrl+C copies properties of the current selection if the clipboard handler
                    // accepts it; when it refuses, the key still counts as handled.
                    if (KeyHelper.ControlDown)
                    {
                        // Copy insertion properties
                        List<IReadableGridElement> selectedData = _statusHandler
                            .Get(StatusType.Selection)
                            .GetAffectedData();

                        if (_clipBoardHandler.CanCopy(selectedData))
                        {
                            _clipBoardHandler.Copy(selectedData);
                        }
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.A:
                    if (KeyHelper.ControlDown)
                    {
                        // Ctrl+A selects every fenestration element, and Ctrl+Shift+A sets an
                        // empty selection, clearing it.
                        _statusHandler.Set(KeyHelper.ShiftDown ? Array.Empty<FenestrationElement>() : _elevationBridge.FenestrationElements,
                            StatusType.Selection);
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.Z:
                    // Ctrl+Shift+Z redoes and Ctrl+Z undoes one step, each only when a step
                    // exists; with zero steps backward, Ctrl+Z does nothing but is still marked
                    // handled.
                    if (KeyHelper.ControlDown && KeyHelper.ShiftDown)
                    {
                        if (_versionStack.StepsForward > 0)
                        {
                            _versionStack.StepForward(1);
                        }
                    }
                    else if (KeyHelper.ControlDown)
                    {
                        if (_versionStack.StepsBackward > 0)
                        {
                            _versionStack.StepBackward(1);
                        }
                    }
                    else
                    {
                        status = false;
                    }
                    break;


                case Key.F1:
                    // F1 opens the manufacturer support address from the branding; an empty or
                    // missing address does nothing, and an address that cannot be opened shows the
                    // invalid-address text followed by the address.
                    string? websiteUrl = _startupInformations.CustomizationModel.Branding.ManufacturerSupportUrl;
                    if (!string.IsNullOrEmpty(websiteUrl))
                    {
                        if (!UrlController.TryOpenUrl(websiteUrl))
                        {
                            CustomMessageBox.Show(
                                UrlController.InvalidUrlText + websiteUrl,
                                UrlController.InvalidUrlCaptionText,
                                false);
                        }
                    }

                    break;

                // Escape runs the close dialog whatever modifier keys are held.
                case Key.Escape:
                    TryCloseDialog();
                    break;

                case Key.V:
                    if (KeyHelper.ControlDown)
                    {
                        // Paste insertion properties
                        var selectedData = _statusHandler
                            .Get(StatusType.Selection)
                            .GetAffectedData();

                        // Paste runs only if CanPaste agrees and Paste produces a command; that
                        // command then goes through EvaluateConstructionCommand, so it is
                        // committed to the version stack or handled as an invalid change.
                        if (_clipBoardHandler.CanPaste(selectedData) && _clipBoardHandler.Paste(selectedData, out IConstructionCommand? constructionCommand))
                        {
                            EvaluateConstructionCommand(constructionCommand!, new TranslatedText(() => GlobalTranslation.Instance.Tx("Eigenschaften übertragen")));
                        }
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.S:
                    // Ctrl+Shift+S saves under a new name, Ctrl+S saves to the current file, and S
                    // without Ctrl is passed on.
                    if (!KeyHelper.ControlDown)
                    {
                        status = false;
                        break;
                    }

                    if (KeyHelper.ShiftDown)
                    {
                        _constructionFileController.TrySaveFileAs();
                        break;
                    }
                    
                    _constructionFileController.TrySaveFile();
                    break;

                case Key.N:
                    if (KeyHelper.ControlDown)
                    {
                        CreateNewPosition();
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.O:
                    if (KeyHelper.ControlDown)
                    {
                        _constructionFileController.TrySaveChangedAndOpen();
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.T:
                    if (!KeyHelper.ControlDown)
                    {
                        status = false;
                        break;
                    }
                    // Ctrl+T swaps between the perspective views held by the perspective view
                    // model.
                    PerspectiveViewData.SwapPerspectiveView();
                    break;

                case Key.W:
                    if (KeyHelper.ControlDown)
                    {
                        EditWallSection();
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.NumPad0:
                    if (KeyHelper.ControlDown)
                    {
                        // Ctrl+NumPad0 and F8 both fit the drawing into the view; F8 needs no
                        // modifier.
                        RendererViewData.ZoomAndCenter();
                    }
                    else
                    {
                        status = false;
                    }
                    break;

                case Key.F8:
                    RendererViewData.ZoomAndCenter();
                    break;

                case Key.Add:
                case Key.Subtract:
                    if (KeyHelper.ControlDown)
                    {
                        // Zooming from the keyboard uses the control's centre as anchor; for a
                        // control 800 by 600 wide and high the anchor is (400, 300). The third
                        // argument is true for Add and false for Subtract.
                        float x = (float)((FrameworkElement)RendererViewData.Renderer.Control).ActualWidth / 2.0f;
                        float y = (float)((FrameworkElement)RendererViewData.Renderer.Control).ActualHeight / 2.0f;

                        RendererViewData.Zoom(x, y, keyEventArguments.Key == Key.Add);
                    }
                    else
                    {
                        status = false;
                    }
                    break;
                case Key.I:
                    if (KeyHelper.ControlDown)
                    {
                        EditElevationInformation();
                    }
                    else
                    {
                        status = false;
                    }
                    break;
                default:
                    status = false;
                    break;
            }

            // Marking only consumed keys as handled lets other keys reach the rest of the window.
            keyEventArguments.Handled = status;
        }

        /// <summary>
        /// Window-closing handler: a dialog result that is already set means the close was decided
        /// earlier and is allowed; otherwise the close dialog decides, and when it is dismissed the
        /// CancelEventArgs passed as parameter is set to cancel.
        /// </summary>
        private void OnClosing(object? sender, EventArgs args)
        {
            if (DialogResult.Value != null || TryCloseDialog())
            {
                return;
            }

            var arguments = (ExecuteRelayCommandEventArgs)args;
            var cancelHandler = (CancelEventArgs)arguments.Parameter!;
            cancelHandler.Cancel = true;
        }

        /// <summary>
        /// Hosted accept path: the position name must be valid, possibly after the editor opens,
        /// before the dialog result is set to true.
        /// </summary>
        private void CloseDialogHosted()
        {
            if (!ValidateElevationInformation())
            {
                return;
            }

            DialogResult.Value = true;
        }

        /// <summary>
        /// Returns false when the user cancels, keeping the window open. Otherwise the
        /// construction's colors are saved into the user color settings and DialogResult takes the
        /// user's choice, true or false.
        /// </summary>
        private bool TryCloseDialog()
        {
            bool? closeDialogResult = ShowCloseDialog();
            if (!closeDialogResult.HasValue)
            {
                return false;
            }

            bool isSaveDialogAccepted = closeDialogResult.Value;
            ColorSettings colorSettings = _startupInformations.UserSettings.ColorSettings;
            ColorSettingsApplicator.SaveColorTo(_construction, colorSettings);
            DialogResult.Value = isSaveDialogAccepted;
            return true;
        }

        /// <summary>
        /// Returns true to close with acceptance, false to close without it, and null to stay open.
        /// </summary>
        private bool? ShowCloseDialog()
        {
            string productName = _startupInformations.CustomizationModel.Branding.ProgramName;

            switch (_startupInformations.LaunchMode)
            {
                case LaunchMode.StandAlone:
                    // Only an existing, unchanged file status asks a plain close question; a
                    // changed file or a missing file status goes through the save prompt, whose
                    // true/false/null result is returned as is.
                    if (_constructionFileController.FileStatus?.Changed is false)
                    {
                        string title = GlobalTranslation.Instance.Tx("Vorgang abschließen");
                        return
                            CustomMessageBox.ShowChoice(
                                GlobalTranslation.Instance.Tx($"Möchten Sie {productName} schließen?"), title, false)
                                ? true
                                : null;
                    }

                    return _constructionFileController.TrySaveChangedFile();

                case LaunchMode.Hosted:
                    // In hosted mode a false or null export choice is passed through, and a true
                    // choice still needs a valid position name, otherwise null keeps the window
                    // open.
                    bool? result =
                        CustomMessageBox.ShowExportChoice(productName, false);

                    if (result is not true)
                    {
                        return result;
                    }

                    return ValidateElevationInformation()
                        ? true
                        : null;

                default:
                    throw new ArgumentOutOfRangeException(nameof(_startupInformations.LaunchMode), _startupInformations.LaunchMode, null);
            }
        }

        /// <summary>
        /// Starts a new position: a null result from the save prompt means cancel and nothing
        /// changes; otherwise the file status is reset and a fresh construction is built by a
        /// command, so it becomes an undoable version step.
        /// </summary>
        private void CreateNewPosition()
        {
            if (_constructionFileController.TrySaveChangedFile() == null)
            {
                return;
            }

            _constructionFileController.ResetFileStatus();

            SystemContainer systemContainer = _construction.ElevationGridPayload.SystemContainer;
            var translatedMessage = new TranslatedText(() => GlobalTranslation.Instance.Tx("Neue Position erstellt"));

            // Lift-and-slide suites rebuild from the existing construction at 2000 by 1000; other
            // suites get a single 1 by 1 grid of 1000 by 1000.
            if (systemContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide)
            {
                var command = CreateLiftAndSlideConstructionCommand.FromExisting(_construction, 2000, 1000);
                EvaluateConstructionCommand(command, translatedMessage);    
            }
            else
            {
                const int numberOfRows = 1, numberOfColumns = 1;
                const int defaultWidth = 1000, defaultHeight = 1000;

                var command = new CreateElevationConstructionCommand(
                    _construction, systemContainer, numberOfRows, numberOfColumns, defaultWidth, defaultHeight, true);

                EvaluateConstructionCommand(command, translatedMessage);
            }

            ResetRenderer();
        }

        /// <summary>
        /// Refreshes the lift-and-slide template and variant lists; suites without lift-and-slide
        /// return at once.
        /// </summary>
        private void UpdateLiftAndSlideConfiguration()
        {
            SystemContainer systemContainer = _construction.ElevationGridPayload.SystemContainer;
            SuiteContent suiteContent = systemContainer.Suite.Item.SuiteContent;

            if (!suiteContent.ContainsLiftAndSlide)
            {
                return;
            }

            var elevationIdentifierFactory = new ElevationIdentifierFactory();
            Container2d<PreselectionItem> preselectionContainer = PreselectionContainerConverter.ConvertToPreselection(_construction);
            // The current elevation is identified from its preselection layout with fillings
            // excluded, the same identifier that OnLiftAndSlideChanged compares against.
            Guid profileBasedIdentifier = elevationIdentifierFactory.GenerateIdentifierOfElevation(preselectionContainer, includeFilling: false);

            var liftAndSlideVariantFactory = new LiftAndSlideVariantFactory(systemContainer);
            IReadOnlyList<LiftAndSlideVariantGroup> liftAndSlideVariantGroups =
                liftAndSlideVariantFactory.Generate(out _, out _);

            // First throws InvalidOperationException when no generated group matches the current
            // identifier.
            LiftAndSlideVariantGroup currentGroup = liftAndSlideVariantGroups.First((group) => group.UniqueIdentifier == profileBasedIdentifier);
            RibbonData.StartData.LiftAndSlideTemplateData.Update(liftAndSlideVariantGroups);

            // The variant list shows only groups of the same type as the current group, while the
            // template list receives all groups.
            var typeSpecificVariants = liftAndSlideVariantGroups.Where(@group => @group.Type == currentGroup.Type).ToList();

            IDataAccessor dataAccessor = systemContainer.Suite.DataAccessorContainer.DataAccessor;
            RibbonData.StartData.LiftAndSlideVariantData.Update(dataAccessor, typeSpecificVariants, currentGroup);
        }

        /// <summary>
        /// Title is the position name, " - " and the program name; a star is appended when the file
        /// status is missing or changed, so a name "P1" with program "X" and unsaved edits gives
        /// "P1 - X *".
        /// </summary>
        private void UpdateElevationTitle()
        {
            string elevationName =
                _construction.ElevationGridPayload.ElevationInformation.GetNameOrDefault();
            string productName = _startupInformations.CustomizationModel.Branding.ProgramName;
            var title = elevationName + " - " + productName;

            if (_constructionFileController.FileStatus?.Changed is not false)
            {
                title += " *";
            }

            WindowTitle.Value = title;
        }

        /// <summary>
        /// Counts the selected surfaces as insertions, and selected edges only when their section
        /// payload is of the IfcElasticElement profile category; other edges are not counted.
        /// </summary>
        private void UpdateStatusTabs()
        {
            var selectedData = _statusHandler.Get(StatusType.Selection).GetAffectedData();
            int profileNumber = 0;
            int insertionNumber = 0;

            foreach (IReadableGridElement readableGridElement in selectedData)
            {
                switch (readableGridElement)
                {
                    case Edge:
                        bool isProfile = readableGridElement.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.IfcElasticElement);
                        if (isProfile)
                        {
                            profileNumber += 1;
                        }
                        
                        break;
                    
                    case Surface:
                        insertionNumber += 1;
                        break;
                }
            }

            int selected = profileNumber + insertionNumber;
            // The insertion tab shows whenever any surface is selected. It is selected only when
            // every counted item is a surface, and the start tab only when every counted item is a
            // profile; a mixed selection such as 2 surfaces and 1 profile (3 selected) changes
            // neither tab.
            RibbonData.InsertionData.IsVisible.Value = insertionNumber > 0;

            if (insertionNumber > 0 && selected == insertionNumber)
            {
                RibbonData.InsertionData.IsSelected.Value = true;
            }
            else if (profileNumber > 0 && selected == profileNumber)
            {
                RibbonData.StartData.IsSelected.Value = true;
            }
        }

        /// <summary>
        /// Pushes the new perspective and symbol view to the renderer, rebuilds every registered
        /// ribbon controller, then refreshes the rest of the ribbon.
        /// </summary>
        private void RecreateUserInterface(
            SectionPerspective sectionPerspective,
            SymbolView symbolView)
        {
            var recreationData = new RibbonRecreationData(sectionPerspective, symbolView);

            RendererViewData.Renderer.SymbolView = symbolView;
            RendererViewData.SetSectionPerspective(sectionPerspective);
            _ribbonControllerGroup.RecreateControlContent(recreationData);
            
            UpdateUserInterface();
        }

        /// <summary>
        /// Brings the title, lift-and-slide lists, system button, grid size, undo/redo buttons and
        /// controller content in line with the current construction and version stack.
        /// </summary>
        private void UpdateUserInterface()
        {
            UpdateElevationTitle();
            UpdateLiftAndSlideConfiguration();
            
            var systemContainer = _construction.ElevationGridPayload.SystemContainer;
            RibbonData.StartData.System.ApplyFrom(systemContainer.Suite.Item.SuiteDefinition);
            // The grid size field is zero-based, one less than each length: 3 columns and 2 rows
            // show as (2, 1). OnChangeGridSize adds the one back.
            RibbonData.StartData.GridSizeData.Field.Value = new(
                _construction.Size[FieldDirection.X].CurrentLength - 1,
                _construction.Size[FieldDirection.Y].CurrentLength - 1);

            RibbonData.StartData.VersionStepForward.IsEnabled.Value = _versionStack.StepsForward > 0;
            RibbonData.StartData.VersionStepBackward.IsEnabled.Value = _versionStack.StepsBackward > 0;
            _ribbonControllerGroup.UpdateControlContent();
        }

        /// <summary>
        /// Fits the elevation into the view and rebuilds and zooms the cross sections.
        /// </summary>
        private void ResetRenderer()
        {
            RendererViewData.ZoomAndCenter();
            RendererViewData.CrossSectionNotificator.RebuildAndZoom();
        }

        /// <summary>
        /// Lets the user pick another system for the current group. Cancel only drops caches of the
        /// unchosen suites; a chosen file is opened, a lift-and-slide choice applies the best
        /// matching variant, and a suite choice changes the system.
        /// </summary>
        private void ChangeSystemDialog()
        {
            var systemSelected = new SystemSelection(_startupInformations);
            SystemContainer currentSystemContainer = _construction.ElevationGridPayload.SystemContainer;

            if (!systemSelected.TrySelectSuite(currentSystemContainer.Group, out SystemSelectionDialogResult? systemSelectionDialogResult))
            {
                // Cancelled: Clear caches.
                _startupInformations.DataAccessorContainerGroup.ClearCachesExcept(currentSystemContainer.Suite.DataAccessorContainer.UniqueIdentifier);
                return;
            }

            switch (systemSelectionDialogResult)
            {
                case SystemSelectionSelectedFile systemSelectionSelectedFile:
                    _constructionFileController.TryOpenFileByFilename(systemSelectionSelectedFile.FileEntry);
                    break;
                
                // System was clicked.
                case SystemSelectionSelectedLiftAndSlide systemSelectionSelectedLiftAndSlide:
                {
                    var selectedSystemContainer = systemSelectionSelectedLiftAndSlide.SystemContainer;
                    LiftAndSlideType selectedLiftAndSlideType =
                        systemSelectionSelectedLiftAndSlide.SelectedLiftAndSlideType;

                    var groupSelector = new LiftAndSlideVariantFilter(selectedSystemContainer, _construction);

                    // Finding no variant of the chosen lift-and-slide type throws, so nothing is
                    // applied.
                    if (!groupSelector.TryGetBestLiftAndSlideVariant(selectedLiftAndSlideType,
                            out LiftAndSlideVariant? variant, out LiftAndSlideVariantGroup? variantGroup))
                    {
                        throw new Exception("Unable to find variants with selected type.");
                    }

                    ApplyLiftAndSlideVariant(variantGroup!, variant!, selectedSystemContainer);
                    break;
                }
                
                case SystemSelectionSelectedSuite systemSelectionSelectedSuite:
                {
                    ChangeSystem(systemSelectionSelectedSuite.SystemContainer);
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(systemSelectionDialogResult), systemSelectionDialogResult, null);
            }
        }

        /// <summary>
        /// Switches to a new suite while keeping the filling as close as possible: the panel match
        /// is tried only if some surface has a panel filling, and glass is used when there is no
        /// panel filling or no panel match.
        /// </summary>
        private void ChangeSystem(SystemContainer systemContainer)
        {
            var fillingPreferenceEstimator = new FillingPreferenceEstimator(systemContainer.Suite.Item.FillingAssignments);
            bool hasInsertion =
                _construction.RootGrid.Elements.OfType<Surface>().Any(
                    insertion => insertion.GetFilling().FillingType == FillingType.Panel);

            FillingAssignment fillingAssignmentCurrent = _construction.ElevationGridPayload.FillingAssignment;
            FillingAssignment? closestFillingAssignment = null;
            if (hasInsertion)
            {
                closestFillingAssignment = fillingPreferenceEstimator.GetClosest(fillingAssignmentCurrent, FillingType.Panel);
            }

            if (closestFillingAssignment is null)
            {
                closestFillingAssignment = fillingPreferenceEstimator.GetClosest(fillingAssignmentCurrent, FillingType.Glass);
            }

            var changeSystemConstructionCommand = 
                new ChangeSystemConstructionCommand(_construction, systemContainer, closestFillingAssignment);
            
            // The suite name is captured here so the message can be translated later with the
            // quoted name.
            string suiteName = systemContainer.Suite.Item.SuiteDefinition.Name;
            var translatedText = new TranslatedText(() => GlobalTranslation.Instance.Tx($"Suite zu {"\"" + suiteName + "\""} gewechselt"));
            EvaluateConstructionCommand(changeSystemConstructionCommand, translatedText);

            ResetRenderer();
        }

        /// <summary>
        /// Runs when the construction reports a suite change: the ribbon mode and controllers
        /// follow the new suite, caches of other suites are dropped, and the view is reset before
        /// the ribbon refresh.
        /// </summary>
        private void OnSuiteChanged()
        {
            SystemContainer systemContainer = _construction.ElevationGridPayload.SystemContainer;
            RibbonData.SetRibbonMode(systemContainer.Suite.Item.SuiteContent);
            
            var recreationData = new RibbonRecreationData(GetSectionPerspective(), GetSymbolView());
            _ribbonControllerGroup.RecreateControlContent(recreationData);
            
            _startupInformations.DataAccessorContainerGroup.ClearCachesExcept(systemContainer.Suite.DataAccessorContainer.UniqueIdentifier);
            
            ResetRenderer();
            UpdateUserInterface();
        }

        /// <summary>
        /// The glass mode toggle updates the renderer and stores the choice in the user settings.
        /// </summary>
        private void OnGlassViewModeChanged(object sender, ObjectInterchangedArguments<bool> objectInterchangedArguments)
        {
            RendererViewData.SetCompleteGlazing(objectInterchangedArguments.ReplacingObject);
            _startupInformations.UserSettings.GeneralSettings.CrossSectionGlassComplete = objectInterchangedArguments.ReplacingObject;
        }

        /// <summary>
        /// Same pattern for the cross-section line toggle.
        /// </summary>
        private void OnCrossSectionViewModeChanged(object sender, ObjectInterchangedArguments<bool> objectInterchangedArguments)
        {
            RendererViewData.SetCrossSectionLine(objectInterchangedArguments.ReplacingObject);
            _startupInformations.UserSettings.GeneralSettings.CrossSectionLine = objectInterchangedArguments.ReplacingObject;
        }

        /// <summary>
        /// Launches the section viewer with the database root, the current suite's container
        /// identifier and the suite id.
        /// </summary>
        private void OnOpenSectionViewer()
        {
            DataAccessorContainerGroup dataAccessorContainerGroup = _startupInformations.DataAccessorContainerGroup;
            DataAccessorContainerItem<Suite> systemContainer = _construction.ElevationGridPayload.SystemContainer.Suite;
            
            SectionViewerLauncher.Run(dataAccessorContainerGroup.DatabaseRootDirectory, systemContainer.DataAccessorContainer.UniqueIdentifier,
                systemContainer.Item.Id);
        }

        /// <summary>
        /// Drops all data caches, then collects twice with pending finalizers run in between, so
        /// objects freed by finalizers are also collected.
        /// </summary>
        private void OnClearDatabaseCachesDebug()
        {
            _startupInformations.DataAccessorContainerGroup.ClearCaches();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// The command parameter text, trimmed, is the number of benchmark runs; each run is a full
        /// elevation update. int.Parse throws for an empty or non-numeric text.
        /// </summary>
        private void OnRecreateRenderingsBenchmark(object sender, EventArgs eventArgs)
        {
            var arguments = (ExecuteRelayCommandEventArgs)eventArgs;
            string amountString = arguments.Parameter?.ToString()?.Trim() ?? string.Empty;
            var controller = new BenchmarkController();
            controller.Run(int.Parse(amountString), () => _elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything));
        }

        /// <summary>
        /// Builds a command text from the absolute grid sizes and every edge of the root grid and
        /// opens it as a "ggb" text.
        /// </summary>
        private void OnShowGeogebra()
        {
            string command = GridGeogebraCommandBuilder.CreateCommand(
                _construction.Size.CalculateAbsolutes(), _construction.RootGrid.Elements.OfType<Edge>());

            VsCodeLauncher.OpenText(command, "ggb");
        }

        /// <summary>
        /// Exports the construction XML with the current heat-transfer setting and opens it as
        /// text.
        /// </summary>
        private void OnShowConstructionXml()
        {
            var constructionExporter = new ConstructionExporter(_construction, _startupInformations.UserSettings.GeneralSettings.HeatTransferCalculation);
            XElement fileContent = constructionExporter.Export();
            VsCodeLauncher.OpenText(fileContent.ToString(), "xml");
        }

        /// <summary>
        /// Opens the newest snapshot found by iterating backward; with no step, nothing opens.
        /// </summary>
        private void OnShowVersionStackCurrent()
        {
            VersionStep<string>? versionStep = _versionStack.IterateStepsBackward().FirstOrDefault();
            if (versionStep == null)
            {
                return;
            }

            VsCodeLauncher.OpenText(versionStep.Snapshot, "json");
        }

        /// <summary>
        /// Central path for command-based edits: a valid change is committed with its message and
        /// the cross sections are rebuilt, an invalid change calls StepCurrent on the version stack
        /// and shows the impossible-action message, and no change does nothing. Any other result
        /// throws.
        /// </summary>
        private void EvaluateConstructionCommand(IConstructionCommand constructionCommand, TranslatedText commitMessage)
        {
            ChangeInformationType changeInformationType = constructionCommand.Execute();
            switch (changeInformationType)
            {
                case ChangeInformationType.Valid:
                    _versionStack.Commit(commitMessage);
                    RendererViewData.CrossSectionNotificator.Rebuild();
                    break;

                case ChangeInformationType.Invalid:
                    _versionStack.StepCurrent();
                    CustomMessageBox.ImpossibleActionMessage(_startupInformations.LoginData.DebugSession);
                    break;

                case ChangeInformationType.NoChange:
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(ChangeInformationType), changeInformationType, null);
            }
        }

        /// <summary>
        /// Callback handed to the importer. When a system container is set, the result of the
        /// use-suite question is returned with that container; otherwise the user picks a group,
        /// where cancel returns false and a file choice throws because a file cannot stand for a
        /// system.
        /// </summary>
        private bool SelectSystemForPositionImport(Construction construction, out SystemContainer systemContainer)
        {
            systemContainer = _construction.ElevationGridPayload.SystemContainer;

            if (systemContainer != null)
            {
                return SuiteChoiceDialogHandler.ShowUseSuiteChoice();
            }

            var systemSelector = new SystemSelection(_startupInformations);

            if (!systemSelector.TrySelectGroup(out SystemSelectionDialogResult? systemSelectionDialogResult, false))
            {
                // Cancelled.
                return false;
            }

            switch (systemSelectionDialogResult)
            {
                case SystemSelectionSelectedFile:
                    throw new InvalidOperationException("Unable to select file when importing actual position.");
                
                // System was clicked.
                case SystemSelectionSelectedLiftAndSlide systemSelectionSelectedLiftAndSlide:
                    systemContainer = systemSelectionSelectedLiftAndSlide.SystemContainer;
                    return true;
                
                case SystemSelectionSelectedSuite systemSelectionSelectedSuite:
                    systemContainer = systemSelectionSelectedSuite.SystemContainer;
                    return true;

                default:
                    throw new ArgumentOutOfRangeException(nameof(systemSelectionDialogResult), systemSelectionDialogResult, null);
            }
        }
        
        /// <summary>
        /// The color dialog edits a copy held by its view model; only on acceptance is that
        /// selection applied inside a scoped transaction, committed, and recorded as a version
        /// step.
        /// </summary>
        private void ShowColorSelection()
        {
            var viewModel = new ColorSelectionControlViewModel(_construction, PerspectiveViewData.PerspectiveView);

            if (!ViewFactory.Show<ColorSelectionControlView>(viewModel, false))
            {
                return;
            }

            using (_construction.TransactionHandler.CreateScoped(nameof(ShowColorSelection)))
            {
                _construction.ColorSelection.ApplyFrom(viewModel.ColorSelection);
                _construction.TransactionHandler.Commit();
            }
            _versionStack.Commit(new(() => GlobalTranslation.Instance.Tx("Profilfarbe gewechselt")));
        }

        /// <summary>
        /// The controller edits the wall section itself; only a true result adds a version step and
        /// refreshes the cross-section lines.
        /// </summary>
        private void EditWallSection()
        {
            var wallSectionController = new WallSectionController(_construction, _startupInformations.UserSettings);
            if (!wallSectionController.EditWallSection())
            {
                return;
            }

            _versionStack.Commit(new(() => GlobalTranslation.Instance.Tx("Wandanschluss geändert")));
            RendererViewData.UpdateCrossSectionLines();
        }

        /// <summary>
        /// Opens the position editor only when the stored name is invalid, then checks again, so it
        /// returns false if the editor was cancelled or left an invalid name.
        /// </summary>
        private bool ValidateElevationInformation()
        {
            if (!ElevationInformation.IsTextValid(_construction.ElevationGridPayload.ElevationInformation.Name))
            {
                EditElevationInformation();
            }

            return ElevationInformation.IsTextValid(_construction.ElevationGridPayload.ElevationInformation.Name);
        }

        /// <summary>
        /// Cancelling the editor changes nothing. Otherwise a copy of the payload with the new
        /// information replaces it inside a transaction, and the change is committed as a version
        /// step.
        /// </summary>
        private void EditElevationInformation()
        {
            var elevationGridPayload = _construction.ElevationGridPayload;
            if (!ElevationInformationController.TryEdit(elevationGridPayload.ElevationInformation, out ElevationInformation? result))
            {
                return;
            }

            using (_construction.TransactionHandler.CreateScoped(nameof(EditElevationInformation)))
            {
                _construction.ElevationGridPayload = elevationGridPayload with { ElevationInformation = result! };
                _construction.TransactionHandler.Commit();
            }
            _versionStack.Commit(new(() => GlobalTranslation.Instance.Tx("Positionsinformationen geändert")));
        }

        private void DrawSingleBoundingboxes(object sender, ObjectInterchangedArguments<bool> arguments)
        {
            RendererViewData.Renderer.ShowSingleBoundingboxes =
                arguments.ReplacingObject;
        }

        private void DrawCompleteBoundingbox(object sender,
            ObjectInterchangedArguments<bool> arguments)
        {
            RendererViewData.Renderer.ShowCompleteBoundingbox =
                arguments.ReplacingObject;
        }

        /// <summary>
        /// Ignored when the suite does not allow resizing. The zero-based point becomes counts: (2,
        /// 1) gives 3 columns and 2 rows, reported as "3x2".
        /// </summary>
        private void OnChangeGridSize(object sender, System.Drawing.Point arguments)
        {
            var group = _construction.ElevationGridPayload.SystemContainer.Suite.Item;
            var canBeResized = ResizeElevationConstructionCommand.CanBeResized(group);
            if (!canBeResized)
            {
                return;
            }

            int rows = arguments.Y + 1;
            int columns = arguments.X + 1;

            var resizeElevationConstructionCommand = new ResizeElevationConstructionCommand(_construction, rows, columns);
            var translatedText = new TranslatedText(() => GlobalTranslation.Instance.Tx($"Größe der Position auf {columns.ToString()}x{rows.ToString()} geändert"));
            EvaluateConstructionCommand(resizeElevationConstructionCommand, translatedText);
            RendererViewData.ZoomAndCenter();
            RendererViewData.UpdateCrossSectionLines();
        }

        /// <summary>
        /// Selecting the template that matches the current elevation, with fillings excluded,
        /// changes nothing.
        /// </summary>
        private void OnLiftAndSlideChanged(object sender, LiftAndSlideVariantGroup liftAndSlideVariantGroup)
        {
            Container2d<PreselectionItem> preselectionContainer = PreselectionContainerConverter.ConvertToPreselection(_construction);
            Guid currentIdentifier = new ElevationIdentifierFactory().GenerateIdentifierOfElevation(preselectionContainer, includeFilling: false);

            if (currentIdentifier == liftAndSlideVariantGroup.UniqueIdentifier)
            {
                // Template already chosen, do not change anything.
                return;
            }

            ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;
            var variants = liftAndSlideVariantGroup.LiftAndSlideVariants;
            // A variant with the current filling assignment is preferred, otherwise the first
            // variant is used; an empty variant list makes variants[0] throw.
            var liftAndSlideVariant =
                variants.FirstOrDefault(variant => variant.FillingAssignment.Equals(elevationGridPayload.FillingAssignment)) ??
                variants[0];

            ApplyLiftAndSlideVariant(liftAndSlideVariantGroup, liftAndSlideVariant, elevationGridPayload.SystemContainer);
        }

        /// <summary>
        /// Builds the lift-and-slide construction for the variant at 2000 by 1000 through a
        /// command, so it is undoable, then resets the view.
        /// </summary>
        private void ApplyLiftAndSlideVariant(LiftAndSlideVariantGroup group, LiftAndSlideVariant variant, SystemContainer systemContainer)
        {
            const int defaultWidth = 2000, defaultHeight = 1000;
            var command = new CreateLiftAndSlideConstructionCommand(
                _construction, systemContainer, variant, defaultWidth, defaultHeight, false);

            string groupTypeName = LiftAndSlideTypeHelper.GenerateText(group.Type);
            string groupName = group.LiftAndSlideConfiguration.Name;
            var translatedText = new TranslatedText(() => GlobalTranslation.Instance.Tx($"{groupTypeName} {groupName} gewählt"));
            EvaluateConstructionCommand(command, translatedText);

            ResetRenderer();
        }

        /// <summary>
        /// Imports the opened file into the existing construction. On cancel the version stack's
        /// StepCurrent is called and the file entry is rejected; on success Setup starts a fresh
        /// history and the backstage closes.
        /// </summary>
        private void OnFileControllerOpenedFile(ConstructionFileControllerArgument argument)
        {
            XElement fileXml = argument.SimpleAsBimFileInformation.GetElevationFileInformation().GetElevationXml();
            
            var constructionImporter = new VerboseConstructionImporter(_construction, _startupInformations);
            if (!constructionImporter.ImportVerbose(fileXml, SelectSystemForPositionImport))
            {
                // Action cancelled, remove accepted but empty file.
                _versionStack.StepCurrent();
                argument.RejectFileEntry();
                return;
            }

            _versionStack.Setup(_textConstructionReady);
            
            MainWindowBackstageData.IsOpen = false;
            ResetRenderer();
            UpdateUserInterface();
        }

        /// <summary>
        /// After saving, the backstage closes and the title loses its changed marker through
        /// UpdateUserInterface.
        /// </summary>
        private void OnFileControllerSavedFile(ConstructionFileControllerArgument argument)
        {
            MainWindowBackstageData.IsOpen = false;
            ResetRenderer();
            UpdateUserInterface();
        }

        #region IObserver

        /// <summary>
        /// Every suite change, grid order change, commit or rollback clears the status, since the
        /// elements it refers to may have changed; other notifications are ignored and a null value
        /// throws.
        /// </summary>
        void IObserver<ConstructionArgument>.OnNext(ConstructionArgument? value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
        
            switch (value.Notification)
            {
                case ConstructionNotification.SuiteChanged:
                    // OnSuiteChanged runs before the status is cleared.
                    OnSuiteChanged();
                    _statusHandler.Clear();
                    break;

                case ConstructionNotification.GridOrderChanged:
                    _statusHandler.Clear();
                    break;
                
                case ConstructionNotification.TransactionCommit:
                case ConstructionNotification.TransactionRollback:
                    _statusHandler.Clear();
                    break;
            }
        }

        void IObserver<ConstructionArgument>.OnError(Exception error)
        {
            // Errors from the construction are rethrown to the caller rather than handled here.
            throw error;
        }

        void IObserver<ConstructionArgument>.OnCompleted()
        {
            // ignored.
        }

        /// <summary>
        /// Only selection changes set the flag; other status types are ignored, and a null value
        /// throws.
        /// </summary>
        void IObserver<StatusHandlerArguments>.OnNext(StatusHandlerArguments? value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.StatusType == StatusType.Selection)
            {
                _statusHandlerSelectionChanged = true;
            }
        }

        void IObserver<StatusHandlerArguments>.OnError(Exception error)
        {
            throw error;
        }

        /// <summary>
        /// Used as the end of a notification batch: the ribbon and tabs refresh only if a selection
        /// change arrived since the last batch, and the flag is then reset.
        /// </summary>
        void IObserver<StatusHandlerArguments>.OnCompleted()
        {
            if (!_statusHandlerSelectionChanged)
            {
                return;
            }

            UpdateUserInterface();
            UpdateStatusTabs();
            _statusHandlerSelectionChanged = false;
        }

        /// <summary>
        /// Undo and redo also reset the view, then share the Added handling; any notification not
        /// listed throws.
        /// </summary>
        void IObserver<VersionArgument<string>>.OnNext(VersionArgument<string>? value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            switch (value.Notification)
            {
                case VersionNotification.Undone:
                case VersionNotification.Redone:
                    ResetRenderer();
                    goto case VersionNotification.Added;

                default:
                    throw new ArgumentOutOfRangeException(nameof(value.Notification), value.Notification, null);
                
                case VersionNotification.Added:
                case VersionNotification.SteppedForward:
                case VersionNotification.Transacted:
                    // The file counts as changed whenever a step backward exists: right after
                    // Setup there is none, so it is unchanged, and one commit later it is changed
                    // and the title shows the star.
                    FileStatus? status = _constructionFileController.FileStatus;
                    if (status != null)
                    {
                        status.Changed = _versionStack.StepsBackward > 0;
                    }

                    StatusMessage.Value = value.Message;
                    UpdateUserInterface();
                    break;
            }
        }

        void IObserver<VersionArgument<string>>.OnError(Exception error)
        {
            throw error;
        }

        void IObserver<VersionArgument<string>>.OnCompleted()
        {
            // ignored.
        }

        #endregion

        /// <summary>
        /// Ends every subscription this class took and disposes the renderer view model; fields are
        /// set to null, so a second call reaches only null-conditional calls and does nothing.
        /// </summary>
        public void Dispose()
        {
            _colorSelectionUnsubscriber?.Dispose();
            _colorSelectionUnsubscriber = null;

            _heatTransferDataUnsubscriber?.Dispose();
            _heatTransferDataUnsubscriber = null;

            _statusUnsubscriber?.Dispose();
            _statusUnsubscriber = null;

            _constructionUnsubscriber?.Dispose();
            _constructionUnsubscriber = null;

            _versionStackUnsubscriber?.Dispose();
            _versionStackUnsubscriber = null;

            _elevationUpdateLoggerUnsubscriber?.Dispose();
            _elevationUpdateLoggerUnsubscriber = null;

            _evaluatorUnsubscriber?.Dispose();
            _evaluatorUnsubscriber = null;

            RendererViewData?.Dispose();
            RendererViewData = null!;
        }
    }
}
