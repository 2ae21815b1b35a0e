/*
 * Runs a modal synchronization dialog for the active Revit document. Each controller item becomes
 * a row with a preview and a merge table that pairs placed family instances with remote elevation
 * instances, and the user selects which items to synchronize. The loop refreshes the controller,
 * the warning analyzer and the shared view model, then shows the dialog. It then either hands the
 * selection to the controller, reopens the dialog after a placement request, or asks whether to
 * abort. Every button and menu callback changes controller state and then calls
 * UpdateSynchronizationViewModel(true), which reconciles existing rows by Tag and recomputes
 * warnings and whether Accept is enabled. The view model and the _reopeningRequired flag are
 * shared between the loop and those callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.Dialogs.Synchronization.Templates;
using Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels;
using Telmelia.BIM.Revit.Dialogs.Synchronization.Views;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;
using Telmelia.BIM.Revit.LogiDll.Client;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    /// <summary>
    /// One instance keeps a single window view model for all dialog openings, so rows built in an
    /// earlier pass are reused and their event handlers stay attached across reopenings.
    /// </summary>
    public sealed class SynchronizationUserInterfaceController
    {
        private readonly UIApplication _uiApplication;
        private readonly EnvironmentInformation _environmentInformation;
        private readonly EnvironmentSettings _environmentSettings;
        /// <summary>
        /// Built from the active document in the constructor. It is enumerated as the item list and
        /// also queried with Contains and Any.
        /// </summary>
        private readonly SynchronizationController _synchronizationController;
        /// <summary>
        /// Reads from the same controller. Its warnings are only meaningful after AnalyzeProblems
        /// has run in UpdateSynchronizationViewModel.
        /// </summary>
        private readonly SynchronizationWarningAnalyzer _synchronizationWarningAnalyzer;

        /// <summary>
        /// Chooses which preview source GetPreviewImageSource tries first. Any value other than the
        /// two handled cases makes row building throw ArgumentOutOfRangeException.
        /// </summary>
        public PreviewPreferation PreviewPreferation { get; set; }

        /// <summary>
        /// Outlives each dialog window. A new window is bound to it every time the dialog opens.
        /// </summary>
        private readonly SynchronizationWindowViewModel _synchronizationViewModel = new SynchronizationWindowViewModel();
        /// <summary>
        /// Created once and shared by the action buttons of every merge entry, which are rebuilt on
        /// each refresh.
        /// </summary>
        private readonly ImageSource _removeFamilyInstanceActionImage = ImageHelper.RemoveFamilyInstanceImage();
        private readonly ImageSource _addElevationInstanceActionImage = ImageHelper.CreateElevationImage();
        private readonly ImageSource _setElevationInstanceActionImage = ImageHelper.AssignElevationImage();
        private readonly ImageSource _unsetElevationInstanceActionImage = ImageHelper.DisconnectElevationImage();
        /// <summary>
        /// Set by a placement click so the loop reopens the dialog without the abort question. It
        /// is cleared at the start of each pass.
        /// </summary>
        private bool _reopeningRequired;

        public SynchronizationUserInterfaceController( 
            UIApplication uiApplication, 
            EnvironmentSettings environmentSettings,
            EnvironmentInformation environmentInformation, 
            Guid configurationKey,
            IConnectorService connectorService)
        {
            // Every reference argument is checked for null. configurationKey is a Guid and needs
            // no check. The active UI document must exist, because its Document is read below.
            _uiApplication = uiApplication ?? throw new ArgumentNullException("uiApplication");
            _environmentSettings = environmentSettings ?? throw new ArgumentNullException("environmentSettings");
            _environmentInformation = environmentInformation ?? throw new ArgumentNullException("environmentInformation");
            // connectorService is not stored here; it is only passed on to the controller.
            if (connectorService == null) throw new ArgumentNullException("connectorService");

            _synchronizationController = new SynchronizationController( 
                _uiApplication.ActiveUIDocument.Document, 
                _uiApplication.MainWindowHandle,
                _environmentSettings,
                _environmentInformation,
                configurationKey,
                connectorService);
            // Created after the controller because it analyzes that controller's items.
            _synchronizationWarningAnalyzer = new SynchronizationWarningAnalyzer(_synchronizationController, _environmentSettings);
        }

        /// <summary>
        /// The master-detail preference is copied into the view model before the loop and written
        /// back afterwards on every return path. A toggle made in the dialog is therefore kept in
        /// the settings even when the user cancels.
        /// </summary>
        public ResponseResult Synchronize()
        {
            _synchronizationViewModel.UseMasterDetailViews = _environmentSettings.UseMasterDetailViews;

            var responseResult = ExecuteSynchronizationLoop();

            _environmentSettings.UseMasterDetailViews = _synchronizationViewModel.UseMasterDetailViews;
            return responseResult;
        }

        private ResponseResult ExecuteSynchronizationLoop()
        {
            // The first pass passes false to UpdateSynchronizationViewModel. Every later pass
            // passes true, which is the same value the button callbacks use.
            var ignoreApiCache = false;
            do
            {
                // The flag and DialogResult are reset before each opening so state from the
                // previous window cannot decide this pass.
                _reopeningRequired = false;
                _synchronizationViewModel.DialogResult = null;
                UpdateSynchronizationViewModel(ignoreApiCache);
                ignoreApiCache = true;
                // A true dialog result starts the actual synchronization. The controller's message
                // is shown first if it has one, then its response ends the loop.
                if (ShowSynchronizationDialog())
                {
                    var controllerResult = _synchronizationController.SynchronizeElements();
                    if (controllerResult.HasMessage)
                    {
                        EnhancedMessageBoxViewFactory.ShowDialog(controllerResult.Message, false);
                    }
                    return controllerResult.ResponseResult;
                }
            } while (_reopeningRequired || !ShowAbortMessage());
            return ResponseResult.Cancel;
        }

        private static bool ShowAbortMessage()
        {
            return EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Wollen Sie den Vorgang abbrechen?"), true);
        }

        private void UpdateSynchronizationViewModel(bool trySkipUpdateApiElevations)
        {
            // Order matters here. The controller is updated first so the analyzer sees current
            // items, and stale rows are removed before the loop below matches rows to items.
            _synchronizationController.Update(trySkipUpdateApiElevations);
            _synchronizationWarningAnalyzer.AnalyzeProblems();
            ValidateSynchronizationItems(_synchronizationViewModel, _synchronizationController);

            // Rows are matched to controller items by Tag equality. An existing row keeps its
            // menus and handlers, and only items without a row get a new one.
            foreach (var synchronizationControllerItem in _synchronizationController)
            {
                var synchronizationItemViewModel = _synchronizationViewModel.SynchronizationViewData.SynchronizationItems
                    .FirstOrDefault(attachedItem => attachedItem.Tag.Equals(synchronizationControllerItem));
                if (synchronizationItemViewModel == null)
                {
                    synchronizationItemViewModel = new SynchronizationItemViewModel { Tag =  synchronizationControllerItem };
                    // Menus are built only when a row is created. The merge menu captures this
                    // item's SubItems collection at that moment.
                    var previewMenu = CreatePreviewMenu().ToList();
                    synchronizationItemViewModel.PreviewContent.MenuItems.AddRange(previewMenu, true);
                    var mergeMenu = CreateMergeMenu(synchronizationControllerItem.SubItems).ToList();
                    synchronizationItemViewModel.MergeProcess.MenuItems.AddRange(mergeMenu, true);
                    
                    // The initial check state mirrors the item's Synchronize flag.
                    synchronizationItemViewModel.PreviewContent.Selected = synchronizationControllerItem.Synchronize;

                    // A selection change writes back to the controller and recomputes only
                    // warnings and the Accept lock. No full update is needed, because assignments
                    // are unchanged.
                    synchronizationItemViewModel.PreviewContent.OnSelectionChanged += delegate(object sender, ObjectInterchangedArguments<bool> args)
                    {
                        synchronizationControllerItem.Synchronize = args.ReplacingObject;
                        ApplySynchronizationItemWarnings(_synchronizationViewModel, _synchronizationWarningAnalyzer);
                        ApplySynchronizationContinuationLock(_synchronizationViewModel, _synchronizationController, _synchronizationWarningAnalyzer);
                    };

                    // The reopen flag and DialogResult are set before anything can return early.
                    // Even with no family symbol or a cancelled prompt, the loop reopens the
                    // dialog instead of asking about abort.
                    synchronizationItemViewModel.PreviewContent.PlacementData.Clicked.OnExecute += delegate(object sender, EventArgs args)
                    {
                        _reopeningRequired = true;
                        _synchronizationViewModel.DialogResult = false;
                        if (!synchronizationControllerItem.HasFamilySymbol) return;
                        try
                        {
                            _uiApplication.ActiveUIDocument.PromptForFamilyInstancePlacement(synchronizationControllerItem.MostRecentFamilySymbol);
                        }
                        catch (Exception ex)
                        {
                            // The Revit cancel and invalid-operation exceptions from the placement
                            // prompt are swallowed. Any other exception is logged and rethrown.
                            if (ex is Autodesk.Revit.Exceptions.OperationCanceledException || ex is Autodesk.Revit.Exceptions.InvalidOperationException) return;
                            LoggerSingleton.Instance.AddException(ex);
                            throw;
                        }
                    };

                    // Branding is applied only for a non-empty distribution, and only when the row
                    // is first created.
                    if (!string.IsNullOrEmpty(_environmentInformation.Distribution))
                    {
                        synchronizationItemViewModel.MergeProcess.SetProgramBranding(_environmentInformation.Distribution);
                    }

                    _synchronizationViewModel.SynchronizationViewData.SynchronizationItems.Add(synchronizationItemViewModel);
                }

                // Preview content is refreshed on every pass, for new and reused rows alike.
                CreatePreviewContent(synchronizationItemViewModel.PreviewContent, synchronizationControllerItem);

                // Without remote elevation data there is nothing to pair with, so the merge table
                // is emptied and this item's sub-items are skipped.
                if (synchronizationControllerItem.ApiElevationData == null)
                {
                    synchronizationItemViewModel.MergeProcess.Entries.Clear();
                    continue;
                }

                // Merge entries are matched to sub-items by Tag, the same way rows are matched to
                // items.
                foreach (var synchronizationControllerSubItem in synchronizationControllerItem.SubItems)
                {
                    var instanceMergeEntryViewModel = synchronizationItemViewModel.MergeProcess.Entries.FirstOrDefault(
                        attachedItem => attachedItem.Tag.Equals(synchronizationControllerSubItem));
                    if (instanceMergeEntryViewModel == null)
                    {
                        instanceMergeEntryViewModel = new InstanceMergeEntryViewModel {Tag = synchronizationControllerSubItem };
                        synchronizationItemViewModel.MergeProcess.Entries.Add(instanceMergeEntryViewModel);
                    }

                    // Colors and tooltips are reset to defaults here.
                    // ApplySynchronizationItemWarnings at the end of the method sets them again
                    // from current warnings.
                    instanceMergeEntryViewModel.RevitInstance.BackgroundColor = ColorDefaults.DefaultBackgroundColor;
                    instanceMergeEntryViewModel.RevitInstance.ToolTip = null;
                    instanceMergeEntryViewModel.RevitInstance.Content = CreateFamilyInstanceLabel(synchronizationControllerSubItem);

                    ElevationInstanceData apiInstance = null;
                    // A remote instance is looked up only for a SetInstance task. If its Guid has
                    // no match in the remote list, apiInstance stays null and the "unknown" task
                    // text is shown instead.
                    if (synchronizationControllerSubItem.ElevationInstance.Task == ElevationInstanceTask.SetInstance)
                    {
                        apiInstance = synchronizationControllerItem.ApiElevationData.ElevationInstanceData.FirstOrDefault(
                            elevationInstanceData => elevationInstanceData.InstanceGuid.Equals(synchronizationControllerSubItem.ElevationInstance.Guid));
                    }

                    instanceMergeEntryViewModel.ApiInstance.BackgroundColor = ColorDefaults.DefaultBackgroundColor;
                    instanceMergeEntryViewModel.ApiInstance.ToolTip = null;
                    instanceMergeEntryViewModel.ApiInstance.Content = apiInstance == null
                        ? CreateTaskDescription(synchronizationControllerSubItem.ElevationInstance.Task)
                        : CreateElevationInstanceLabel(apiInstance);

                    // The action buttons are rebuilt on each refresh, so their enabled states
                    // follow the current task. The array order is remove, add, set, unset.
                    instanceMergeEntryViewModel.Actions.Content = new[]
                    {
                        CreateRemoveFamilyInstanceAction(synchronizationControllerSubItem),
                        CreateAddElevationInstanceAction(synchronizationControllerSubItem),
                        CreateSetElevationInstanceAction(synchronizationControllerItem, synchronizationControllerSubItem),
                        CreateUnsetElevationInstanceAction(synchronizationControllerSubItem)
                    };
                }
            }

            // Warnings and the Accept lock run last, after every row and entry reflects the
            // updated controller.
            ApplySynchronizationItemWarnings(_synchronizationViewModel, _synchronizationWarningAnalyzer);
            ApplySynchronizationContinuationLock(_synchronizationViewModel, _synchronizationController, _synchronizationWarningAnalyzer);
        }

        /// <summary>
        /// Both entries act on the captured sub-item collection and then refresh the view. "Assign
        /// unassigned" calls AddInstance on every sub-item whose task is UnsetInstance. "Remove
        /// all" calls UnsetInstance on every other sub-item.
        /// </summary>
        private IEnumerable<ContextMenuItem> CreateMergeMenu(IReadOnlyCollection<SynchronizationControllerSubItem> synchronizationControllerSubItems)
        {
            yield return new ContextMenuItem(TranslationSingleton.Instance.Tx("Nicht zugewiesene Elemente zuweisen"), delegate
            {
                // ToList snapshots the filtered set before any change is made, because AddInstance
                // changes the Task that the Where clause reads.
                foreach (var elevationInstaceAssignment in synchronizationControllerSubItems
                    .Select(item => item.ElevationInstance)
                    .Where(item => item.Task == ElevationInstanceTask.UnsetInstance)
                    .ToList())
                {
                    elevationInstaceAssignment.AddInstance();
                }
                UpdateSynchronizationViewModel(true);
            });

            yield return new ContextMenuItem(TranslationSingleton.Instance.Tx("Alle Zuweisungen entfernen"), delegate
            {
                foreach (var elevationInstaceAssignment in synchronizationControllerSubItems
                    .Select(item => item.ElevationInstance)
                    .Where(item => item.Task != ElevationInstanceTask.UnsetInstance)
                    .ToList())
                {
                    elevationInstaceAssignment.UnsetInstance();
                }
                UpdateSynchronizationViewModel(true);
            });
        }

        /// <summary>
        /// Both entries act on every row of the window, not only on the row whose menu was opened.
        /// </summary>
        private IEnumerable<ContextMenuItem> CreatePreviewMenu()
        {
            yield return new ContextMenuItem(TranslationSingleton.Instance.Tx("Alle auswählen"), delegate
            {
                SetSelectionStatus(true);
            });

            yield return new ContextMenuItem(TranslationSingleton.Instance.Tx("Auswahl aufheben"), delegate
            {
                SetSelectionStatus(false);
            });
        }

        private void SetSelectionStatus(bool selected)
        {
            foreach (var synchronizationItemViewModel in _synchronizationViewModel.SynchronizationViewData.SynchronizationItems)
            {
                synchronizationItemViewModel.PreviewContent.Selected = selected;
            }
        }

        /// <summary>
        /// Every row starts with an error-level visible warning image, which
        /// ApplySynchronizationItemWarnings later replaces with the computed level. Text rows are
        /// first reset to "unknown" and are filled only when remote data exists. A row without
        /// remote data cannot be selected.
        /// </summary>
        private void CreatePreviewContent(PreviewViewModel previewContent, SynchronizationControllerItem synchronizationControllerItem)
        {
            var elevationData = synchronizationControllerItem.ApiElevationData;

            previewContent.WarningImage.WarningLevel = ResponseSeverity.Error;
            previewContent.WarningImage.Visible = true;

            previewContent.PreviewImage = GetPreviewImageSource(synchronizationControllerItem, previewContent.PreviewImageWidth, previewContent.PreviewImageHeight);
            previewContent.Selectable = elevationData != null;

            ClearPreviewRow(previewContent.ElevationName);
            ClearPreviewRow(previewContent.System);
            ClearPreviewRow(previewContent.Height);
            ClearPreviewRow(previewContent.Width);
            ClearPreviewRow(previewContent.UValue);
            
            
            if (elevationData == null) return;

            ApplyTextToPreviewRow(previewContent.ElevationName, elevationData.Number);
            ApplyTextToPreviewRow(previewContent.System, elevationData.System);
            // The "0.##" format keeps at most two decimals and uses the current culture's
            // separator. For example, 1250.456 shows as "1250.46 mm" and 1200 as "1200 mm".
            ApplyTextToPreviewRow(previewContent.Height, elevationData.Height.ToString("0.##") + " mm");
            ApplyTextToPreviewRow(previewContent.Width, elevationData.Width.ToString("0.##") + " mm");
            
            // A U-value of (almost) zero is shown as "-" instead of "0 W/(m²K)". A value of 1.3
            // shows as "1.3 W/(m²K)".
            if (elevationData.UValue.AlmostEqual(0))
            {
                ApplyTextToPreviewRow(previewContent.UValue, "-");
                return;
            }

            ApplyTextToPreviewRow(previewContent.UValue, elevationData.UValue.ToString("0.##") + " W/(m²K)");
        }

        private static void ClearPreviewRow(PreviewViewRowViewModel viewModel)
        {
            // The placeholder text is wrapped in angle brackets, and its tooltip explains that the
            // linked element was not found.
            viewModel.Content = "<" + TranslationSingleton.Instance.Tx("Unbekannt") + ">";
            viewModel.ContentTooltip = TranslationSingleton.Instance.Tx("Die verknüpfte Position konnte nicht gefunden werden.");
        }

        private static void ApplyTextToPreviewRow(PreviewViewRowViewModel viewModel, string text)
        {
            // Content and tooltip are set to the same text.
            viewModel.Content = text;
            viewModel.ContentTooltip = text;
        }

        /// <summary>
        /// The SetInstance text is used only when the assigned Guid has no match in the remote
        /// list. Any other enum value throws.
        /// </summary>
        private static string CreateTaskDescription(ElevationInstanceTask elevationInstanceTask)
        {
            switch (elevationInstanceTask)
            {
                case ElevationInstanceTask.UnsetInstance: return "<" + TranslationSingleton.Instance.Tx("Nicht zugeordnet") + ">";
                case ElevationInstanceTask.AddInstance: return "<" + TranslationSingleton.Instance.Tx("Neues Positionselement") + ">";
                case ElevationInstanceTask.SetInstance: return "<" + TranslationSingleton.Instance.Tx("Unbekanntes Positionselement") + ">";
            }
            throw new ArgumentOutOfRangeException("elevationInstanceTask", elevationInstanceTask, null);
        }

        /// <summary>
        /// This action is always enabled. Unpinning and deleting run in one transaction, so a
        /// rollback also restores the pin.
        /// </summary>
        private ButtonViewModel CreateRemoveFamilyInstanceAction(SynchronizationControllerSubItem synchronizationControllerSubItem)
        {
            var result = CreateButtonViewModel(
                TranslationSingleton.Instance.Tx("Familieninstanz löschen"),
                _removeFamilyInstanceActionImage,
                true);

            result.Clicked.OnExecute += delegate
            {
                var transactionName = TranslationSingleton.Instance.Tx("Familieninstanz gelöscht");
                var instance = synchronizationControllerSubItem.FenestrationElement.Source;
                using (var transaction = TransactionFactory.CreateGeneralTransaction(_uiApplication.ActiveUIDocument.Document, transactionName))
                {
                    instance.Pinned = false;
                    // The transaction is committed only if Delete reports at least one removed
                    // element id; otherwise it is rolled back.
                    if (_uiApplication.ActiveUIDocument.Document.Delete(instance.Id).Count > 0)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.RollBack();
                    }
                }

                // The refresh lets ValidateSynchronizationItems drop entries whose sub-items the
                // controller no longer lists.
                UpdateSynchronizationViewModel(true);
            };

            return result;
        }

        private ButtonViewModel CreateAddElevationInstanceAction(SynchronizationControllerSubItem synchronizationControllerSubItem)
        {
            // Disabled when the sub-item is already marked to create a new remote instance.
            var enabled = synchronizationControllerSubItem.ElevationInstance.Task != ElevationInstanceTask.AddInstance;
            var result = CreateButtonViewModel(
                TranslationSingleton.Instance.Tx("Positionselement anlegen"),
                _addElevationInstanceActionImage,
                enabled);

            result.Clicked.OnExecute += delegate
            {
                synchronizationControllerSubItem.ElevationInstance.AddInstance();
                UpdateSynchronizationViewModel(true);
            };

            return result;
        }

        private ButtonViewModel CreateSetElevationInstanceAction(SynchronizationControllerItem synchronizationControllerItem, SynchronizationControllerSubItem synchronizationControllerSubItem)
        {
            // Enabled only when the remote list has at least one entry. A null list makes the
            // comparison false through the null-conditional. ApiElevationData itself is non-null
            // here, because entries are built only after that check.
            var enabled = synchronizationControllerItem.ApiElevationData.ElevationInstanceData?.Length > 0;
            var result = CreateButtonViewModel(
                TranslationSingleton.Instance.Tx("Positionselement zuordnen"),
                _setElevationInstanceActionImage,
                enabled);


            result.Clicked.OnExecute += delegate
            {
                // The current Guid is preselected only for an existing assignment. Guid.Empty
                // means no preselection.
                var preselectedElevationInstance = Guid.Empty;
                if (synchronizationControllerSubItem.ElevationInstance.Task == ElevationInstanceTask.SetInstance)
                {
                    preselectedElevationInstance = synchronizationControllerSubItem.ElevationInstance.Guid;
                }

                Guid selectedElevationInstance;
                // Cancelling the dialog, or confirming with no selection, leaves the assignment
                // unchanged and skips the refresh.
                if (!ShowAssignInstanceDialog(
                    synchronizationControllerItem, 
                    synchronizationControllerSubItem, 
                    preselectedElevationInstance, 
                    out selectedElevationInstance)) return;

                synchronizationControllerSubItem.ElevationInstance.SetInstance(selectedElevationInstance);
                UpdateSynchronizationViewModel(true);
            };
            return result;
        }

        private ButtonViewModel CreateUnsetElevationInstanceAction(SynchronizationControllerSubItem synchronizationControllerSubItem)
        {
            // Disabled when the sub-item is already unassigned.
            var enabled = synchronizationControllerSubItem.ElevationInstance.Task != ElevationInstanceTask.UnsetInstance;
            var result = CreateButtonViewModel(
                TranslationSingleton.Instance.Tx("Positionselement trennen"),
                _unsetElevationInstanceActionImage,
                enabled);

            result.Clicked.OnExecute += delegate
            {
                synchronizationControllerSubItem.ElevationInstance.UnsetInstance();
                UpdateSynchronizationViewModel(true);
            };

            return result;
        }

        private static ButtonViewModel CreateButtonViewModel(string text, ImageSource image, bool isEnabled)
        {
            return new ButtonViewModel(text, text, image) { IsEnabled = isEnabled };
        }

        /// <summary>
        /// The query keeps view models whose Tag is still in the controller.
        /// AddRange with true is assumed to replace the collection, which drops rows for controller
        /// items that are gone. The same is then done for merge entries of each kept item.
        /// </summary>
        private static void ValidateSynchronizationItems(
            SynchronizationWindowViewModel synchronizationViewModel,
            SynchronizationController synchronizationController)
        {
            // Rows are kept only if their Tag is a controller item that the controller still
            // contains.
            var keptSynchronizationItemViewModels = synchronizationViewModel.SynchronizationViewData.SynchronizationItems
                .Where(attachedItem => attachedItem.Tag is SynchronizationControllerItem)
                .Where(attachedItem => synchronizationController.Contains(attachedItem.Tag))
                .ToList();

            synchronizationViewModel.SynchronizationViewData.SynchronizationItems.AddRange(keptSynchronizationItemViewModels, true);

            foreach (var synchronizationItemViewModel in keptSynchronizationItemViewModels)
            {
                // The cast is repeated because the list holds view models; the null check also
                // guards against a Tag that changed after filtering.
                var synchronizationControllerItem = synchronizationItemViewModel.Tag as SynchronizationControllerItem;
                if (synchronizationControllerItem == null) continue;

                var keptEntryViewModels = synchronizationItemViewModel.MergeProcess.Entries
                    .Where(attachedItem => attachedItem.Tag is SynchronizationControllerSubItem)
                    .Where(attachedItem => synchronizationControllerItem.SubItems.Contains(attachedItem.Tag))
                    .ToList();

                // The entry collection is rewritten only when something was removed. SequenceEqual
                // compares both order and references.
                if (keptEntryViewModels.SequenceEqual(synchronizationItemViewModel.MergeProcess.Entries)) continue;

                synchronizationItemViewModel.MergeProcess.Entries.AddRange(keptEntryViewModels, true);
            }
        }

        private static void ApplySynchronizationItemWarnings(
            SynchronizationWindowViewModel synchronizationViewModel,
            SynchronizationWarningAnalyzer synchronizationWarningAnalyzer )
        {
            // The warnings are snapshotted once and reused for every row and entry.
            var synchronizationWarnings = synchronizationWarningAnalyzer.ToList();

            foreach (var synchronizationItemViewModel in synchronizationViewModel.SynchronizationViewData.SynchronizationItems)
            {
                var synchronizationItemWarnings = synchronizationWarnings
                    .OfType<SynchronizationItemWarning>()
                    .Where(itemWarning => itemWarning.Item.Equals(synchronizationItemViewModel.Tag))
                    .OrderByDescending(itemWarning => itemWarning.Critical)
                    .ToList();

                // Item warnings alone give Error if any is critical, Warning otherwise, and None
                // if there are none. Sub-item warnings below can raise this level but never lower
                // it. For example, a non-critical item warning plus a critical warning on one
                // entry yields Error.
                var highestItemWarningSeverity = synchronizationItemWarnings.Count > 0
                    ? synchronizationItemWarnings.Any(itemWarning => itemWarning.Critical)
                        ? ResponseSeverity.Error
                        : ResponseSeverity.Warning
                    : ResponseSeverity.None;

                foreach (var instanceMergeEntryViewModel in synchronizationItemViewModel.MergeProcess.Entries)
                {
                    // OrderByDescending on the bool puts critical warnings first, so their
                    // messages lead each tooltip.
                    var synchronizationSubItemWarnings = synchronizationWarnings
                        .OfType<SynchronizationSubItemWarning>()
                        .Where(subItemWarning => subItemWarning.SubItem.Equals(instanceMergeEntryViewModel.Tag))
                        .OrderByDescending(subItemWarning => subItemWarning.Critical)
                        .ToList();

                    if (synchronizationSubItemWarnings.Count > 0)
                    {
                        var severity = synchronizationSubItemWarnings.Any(subItemWarning => subItemWarning.Critical)
                            ? ResponseSeverity.Error
                            : ResponseSeverity.Warning;

                        if (severity > highestItemWarningSeverity)
                        {
                            highestItemWarningSeverity = severity;
                        }
                    }

                    // Each entry column is colored only by the warnings aimed at it: Revit
                    // instance, remote instance or actions.
                    var revitSynchronizationSubItemWarnings = synchronizationSubItemWarnings
                        .Where(subItemWarning => subItemWarning.WarningTarget == SynchronizationSubItemWarningTarget.RevitInstance)
                        .ToList();
                    SetWarning(instanceMergeEntryViewModel.RevitInstance, revitSynchronizationSubItemWarnings);

                    var apiSynchronizationSubItemWarnings = synchronizationSubItemWarnings
                        .Where(subItemWarning => subItemWarning.WarningTarget == SynchronizationSubItemWarningTarget.ApiInstance)
                        .ToList();
                    SetWarning(instanceMergeEntryViewModel.ApiInstance, apiSynchronizationSubItemWarnings);

                    var actionSynchronizationSubItemWarnings = synchronizationSubItemWarnings
                        .Where(subItemWarning => subItemWarning.WarningTarget == SynchronizationSubItemWarningTarget.Actions)
                        .ToList();
                    SetWarning(instanceMergeEntryViewModel.Actions, actionSynchronizationSubItemWarnings);
                }

                // This is matched by item, not by entry, so it counts critical sub-item warnings
                // even for sub-items that have no entry in the table.
                var hasMergeIssue = synchronizationWarnings.OfType<SynchronizationSubItemWarning>()
                    .Where(subItemWarning => subItemWarning.Item.Equals(synchronizationItemViewModel.Tag))
                    .Any(subItemWarning => subItemWarning.Critical);
                string toolTip = null;
                if (synchronizationItemWarnings.Count > 0)
                {
                    toolTip = string.Join(Environment.NewLine, synchronizationItemWarnings.Select(itemWarning => itemWarning.Messsage));
                }

                if (hasMergeIssue)
                {
                    var mergeProcessErrorToolTip = TranslationSingleton.Instance.Tx("Es sind Zuordnungsfehler vorhanden.");
                    // The merge-error note follows the item messages after a blank line, or stands
                    // alone if there are no item messages.
                    if (toolTip == null) toolTip = mergeProcessErrorToolTip;
                    else toolTip += Environment.NewLine + Environment.NewLine + mergeProcessErrorToolTip;
                }

                var previewContent = synchronizationItemViewModel.PreviewContent;
                previewContent.WarningImage.Visible = highestItemWarningSeverity != ResponseSeverity.None;
                previewContent.WarningImage.WarningLevel = highestItemWarningSeverity;
                // The warning image is greyed out for unselected rows, matching the Accept lock,
                // which ignores their item and sub-item warnings.
                previewContent.WarningImage.Enabled = previewContent.Selected;
                previewContent.WarningImage.ToolTip = toolTip;
            }
        }

        private static void SetWarning<T>(
            InstanceMergeEntryColumnViewModel<T> instanceMergeEntryColumnViewModel,
            IReadOnlyList<SynchronizationSubItemWarning> synchronizationSubItemWarnings)
        {
            // Critical wins over non-critical. An empty list gives the default background and an
            // empty tooltip string rather than null.
            if (synchronizationSubItemWarnings.Any(subItemWarning => subItemWarning.Critical))
            {
                instanceMergeEntryColumnViewModel.BackgroundColor = ColorDefaults.ErrorBackgroundColor;
            }
            else if (synchronizationSubItemWarnings.Any(subItemWarning => !subItemWarning.Critical))
            {
                instanceMergeEntryColumnViewModel.BackgroundColor = ColorDefaults.WarningBackgroundColor;
            }
            else
            {
                instanceMergeEntryColumnViewModel.BackgroundColor = ColorDefaults.DefaultBackgroundColor;
            }

            instanceMergeEntryColumnViewModel.ToolTip = string.Join(Environment.NewLine, synchronizationSubItemWarnings.Select(item => item.Messsage));
        }

        private static void ApplySynchronizationContinuationLock(
            SynchronizationWindowViewModel synchronizationViewModel, 
            SynchronizationController synchronizationController,
            SynchronizationWarningAnalyzer synchronizationWarningAnalyzer)
        {
            // Counts blocking warnings. General critical warnings always count, while item and
            // sub-item critical warnings count only when their item is selected. Any other warning
            // type throws.
            var matchingSynchronizationWarnings = 0;
            foreach (var synchronizationWarning in synchronizationWarningAnalyzer)
            {
                if (!synchronizationWarning.Critical) continue;
                if (synchronizationWarning is SynchronizationGeneralWarning)
                {
                    matchingSynchronizationWarnings++;
                    continue;
                }
            
                var synchronizationItemWarning = synchronizationWarning as SynchronizationItemWarning;
                if (synchronizationItemWarning != null)
                {
                    if (!synchronizationItemWarning.Item.Synchronize) continue;
                    matchingSynchronizationWarnings++;
                    continue;
                }

                var synchronizationSubItemWarning = synchronizationWarning as SynchronizationSubItemWarning;
                if (synchronizationSubItemWarning != null)
                {
                    if (!synchronizationSubItemWarning.Item.Synchronize) continue;
                    matchingSynchronizationWarnings++;
                    continue;
                }
                throw new ArgumentOutOfRangeException("synchronizationWarning", synchronizationWarning, null);
            }

            var warningStatus = matchingSynchronizationWarnings > 0;
            // Accept needs zero blocking warnings and at least one selected item. For example, a
            // critical warning on an unselected item does not block if another item is selected.
            synchronizationViewModel.AcceptData.IsEnabled = !warningStatus && synchronizationController.Any(synchronizationControllerItem => synchronizationControllerItem.Synchronize);
            var warningViewModel = synchronizationViewModel.SynchronizationViewData.WarningData;
            warningViewModel.Visible = warningStatus;
            // The text is set on every call, but it is only visible while blocking warnings exist.
            warningViewModel.WarningText = TranslationSingleton.Instance.Tx("Sie müssen alle Konflikte lösen, um synchronisieren zu können.");
        }

        private bool ShowSynchronizationDialog()
        {
            // A fresh window is created on each opening and bound to the shared view model.
            var synchronizationDialog = ViewFactory.Create<SynchronizationWindowView>(_synchronizationViewModel);
            var result = synchronizationDialog.ShowDialog(_uiApplication.MainWindowHandle);
            // The DataContext is cleared after closing, which detaches the closed window from the
            // view model that is reused on the next opening.
            synchronizationDialog.DataContext = null;
            return result;
        }

        private bool ShowAssignInstanceDialog(
            SynchronizationControllerItem synchronizationControllerItem,
            SynchronizationControllerSubItem synchronizationControllerSubItem,
            Guid preselectedElevationInstance,
            out Guid selectedElevationInstance)
        {
            selectedElevationInstance = Guid.Empty;
            var apiElevationData = synchronizationControllerItem.ApiElevationData;
            // Collects the Guids already assigned by other sub-items of the same item, comparing
            // by Identifier so the current sub-item's own assignment is not counted.
            var claimedInstances = synchronizationControllerItem.SubItems
                .Where(subItem => !subItem.Identifier.Equals(synchronizationControllerSubItem.Identifier))
                .Where(subItem => subItem.ElevationInstance.Task == ElevationInstanceTask.SetInstance)
                .Select(subItem => subItem.ElevationInstance.Guid)
                .ToList();

            // With no remote instances there is nothing to choose from, so false is returned
            // before any dialog appears.
            if (apiElevationData.ElevationInstanceData == null) return false;
            if (apiElevationData.ElevationInstanceData.Length == 0) return false;

            var noAssignmentPerformed = TranslationSingleton.Instance.Tx("Positionselement wurde noch nicht zugewiesen.");
            var alreadyAssignedText = TranslationSingleton.Instance.Tx("Positionselement wurde bereits zugewiesen.");
            var comboboxItems = new List<InstanceComboboxItem>();
            foreach (var elevationInstanceData in apiElevationData.ElevationInstanceData)
            {
                // Instances that are already claimed are still offered, but they are flagged and
                // described as already assigned.
                var isAlreadyAssigned = claimedInstances.Contains(elevationInstanceData.InstanceGuid);
                var name = CreateElevationInstanceLabel(elevationInstanceData);
                var description = isAlreadyAssigned ? alreadyAssignedText : noAssignmentPerformed;
                var instanceGuid = elevationInstanceData.InstanceGuid;
                comboboxItems.Add(new InstanceComboboxItem(isAlreadyAssigned, name, description, instanceGuid));
            }

            var viewModel = new AssignInstanceWindowViewModel();
            viewModel.InstanceComboboxItems.AddRange(comboboxItems, true);

            if (!preselectedElevationInstance.Equals(Guid.Empty))
            {
                // If the preselected Guid is not in the list, FirstOrDefault leaves the selection
                // null.
                viewModel.SelectedInstanceComboboxItem = viewModel.InstanceComboboxItems.FirstOrDefault(
                    item => item.InstanceGuid.Equals(preselectedElevationInstance));
            }

            var assignInstanceWindowView = ViewFactory.Create<AssignInstanceWindowView>(viewModel);
            var dialogResult = assignInstanceWindowView.ShowDialog(_uiApplication.MainWindowHandle);
            // On a false return the out value stays Guid.Empty.
            if (!dialogResult) return false;
            if (viewModel.SelectedInstanceComboboxItem == null) return false;

            selectedElevationInstance = viewModel.SelectedInstanceComboboxItem.InstanceGuid;
            return true;
        }

        private static string CreateFamilyInstanceLabel(SynchronizationControllerSubItem synchronizationControllerSubItem)
        {
            var typeMark = synchronizationControllerSubItem.FenestrationElement.ElementTypeMark;
            // A missing type mark or mark is shown as "?". The two values fill the #1 and #2
            // placeholders of the translated text.
            var elementTypeMark = string.IsNullOrEmpty(typeMark) ? "?" : typeMark;
            var mark = synchronizationControllerSubItem.FenestrationElement.ElementMark;
            var elementMark = string.IsNullOrEmpty(mark) ? "?" : mark;
            return TranslationSingleton.Instance.Tx("Typenmarkierung: #1 Markierung: #2", elementTypeMark, elementMark);
        }

        private static string CreateElevationInstanceLabel(ElevationInstanceData elevationInstance)
        {
            // InstanceIndex is zero-based and is shown one-based. For example, index 0 of 3
            // instances reads "1/3".
            var placeholder = string.Format("{0}/{1}", elevationInstance.InstanceIndex + 1, elevationInstance.InstanceCount);
            var result = TranslationSingleton.Instance.Tx("Element: #1", placeholder);
            // The description part is appended only when non-empty.
            if (!string.IsNullOrEmpty(elevationInstance.InstanceDescription))
            {
                result += " " + TranslationSingleton.Instance.Tx("Beschreibung: #1", elevationInstance.InstanceDescription);
            }
            return result;
        }

        private BitmapSource GetPreviewImageSource(SynchronizationControllerItem synchronizationControllerItem, int width, int height)
        {
            // The preferred source is tried first and the other is used when it returns null. Both
            // can be null, which leaves the row without an image.
            switch (PreviewPreferation)
            {
                case PreviewPreferation.Revit: return GetRevitPreview(synchronizationControllerItem, width, height) ?? GetLogiKalPreview(synchronizationControllerItem);
                case PreviewPreferation.LogiKal: return GetLogiKalPreview(synchronizationControllerItem) ?? GetRevitPreview(synchronizationControllerItem, width, height);
                default: throw new ArgumentOutOfRangeException("PreviewPreferation", PreviewPreferation, null);
            }
        }

        private static BitmapSource GetLogiKalPreview(SynchronizationControllerItem synchronizationControllerItem)
        {
            // The null-conditional chain returns null when the remote data, its preview or its
            // bytes are missing.
            var imageContent = synchronizationControllerItem.ApiElevationData?.PreviewImage?.ImageContent;
            if (imageContent == null) return null;

            var memoryStream = new System.IO.MemoryStream(imageContent);
            // The position is reset to zero before BitmapImage reads the bytes between BeginInit
            // and EndInit.
            memoryStream.Position = 0;
            var result = new BitmapImage();
            result.BeginInit();
            result.StreamSource = memoryStream;
            result.EndInit();
            return result;
        }

        private static BitmapSource GetRevitPreview(SynchronizationControllerItem synchronizationControllerItem, int width, int height)
        {
            // The Revit preview needs a family symbol; without one this returns null so the caller
            // can fall back.
            if (!synchronizationControllerItem.HasFamilySymbol) return null;
            return ElementTypeExtensions.GetPreviewImageSource(synchronizationControllerItem.MostRecentFamilySymbol, width, height);
        }
    }
}
