/*
 * Builds a new Revit schedule for the element classification the user picks from the fenestration
 * elements of the active document, then opens it. Execute groups the collected elements by
 * classification and lets the user pick one in an options dialog that enables only classifications
 * that have elements. Inside one transaction it maps each entry of _scheduleParameters to a
 * schedulable field that at least one element provides. The mapped fields are added in list order,
 * and adjacent columns sharing a parameter group get a merged group header. After commit the
 * schedule becomes the active view; cancelling the dialog returns Cancelled before any transaction
 * is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Dialogs.OptionsDialog.ViewModels;
using Telmelia.BIM.Revit.Dialogs.OptionsDialog.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General {

    /// <summary>
    /// Forwarded command which creates a new Revit schedule and exports the data of the api and local element references into revit schedule.
    /// </summary>
    public sealed class ScheduleCommand : IForwardedCommand {

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException"><paramref name="parameter"/> is <c>null</c>.</exception>
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter) {
            if (parameter == null) {
                throw new ArgumentNullException(nameof(parameter));
            }

            var uiDocument = parameter.UiApplication.ActiveUIDocument;
            var document = uiDocument.Document;

            var elementClassificationToElements = new Dictionary<ElementClassification, List<FenestrationElement<Element>>>();

            foreach (var fenestrationElement in FenestrationElementCollector.Collect(document)) {
                // Elements with an unknown origin are left out, so they neither appear in the
                // schedule nor make their classification selectable.
                if (fenestrationElement.ElementOrigin is Core.ElevationModels.Origin.UnknownElementOrigin) {
                    continue;
                }

                // Buckets elements by classification; the keys later decide which menu entries are
                // enabled.
                if (!elementClassificationToElements.ContainsKey(fenestrationElement.Classification)) {
                    elementClassificationToElements[fenestrationElement.Classification] = new List<FenestrationElement<Element>>();
                }

                elementClassificationToElements[fenestrationElement.Classification].Add(fenestrationElement);
            }

            var classifications = elementClassificationToElements.Keys.ToList();

            var selectedClassification = AskForElementClassification(parameter.UiApplication.MainWindowHandle,
                classifications);

            // Unknown comes back both for the cancel entry and for a dialog closed without
            // confirming, so both end the command here.
            if (selectedClassification == ElementClassification.Unknown) {
                return new ForwardedCommandResult(Result.Cancelled);
            }

            // The indexer throws for a classification without a bucket. This lookup therefore
            // relies on the dialog returning only enabled classifications.
            var fenestrationElements = elementClassificationToElements[selectedClassification];

            var scheduleParameters = UnlinkedParameterDefinitionFactory.Create(_scheduleParameters).ToList();

            var schedulingTransactionName = GlobalTranslation.Instance.Tx("Bauteilliste erstellt", 1000, 208);

            using (ITransaction transaction = TransactionFactory.CreateOpenTransaction(document, schedulingTransactionName)) {
                var builtInCategory = GetCategoryFromClassType(selectedClassification);
                // The category comes from GetCategoryFromClassType, which throws
                // ArgumentOutOfRangeException for any classification other than the three it maps.
                var schedule = ViewSchedule.CreateSchedule(document, new ElementId(builtInCategory));

                var scheduleFields = schedule.Definition.GetSchedulableFields();

                // Maps an index into scheduleParameters to the schedulable field found for it. An
                // index is filled from the first element that yields a matching field and is
                // skipped for every later element.
                var parameterIndexToSchedulingField = new Dictionary<int, SchedulableField>();

                foreach (var fenestrationElement in fenestrationElements) {
                    var parameterController = new ElementParameterController(fenestrationElement.Source);

                    for (var i = 0; i < scheduleParameters.Count; i++) {
                        // Example: if the first element lacks the quantity parameter (index 2) but
                        // the second has it, index 2 is mapped while visiting the second element,
                        // and no later element changes it.
                        if (parameterIndexToSchedulingField.ContainsKey(i)) {
                            continue;
                        }

                        var parameterDefinition = scheduleParameters[i];

                        if (parameterController.TryGetParameter(parameterDefinition, out var parameterAccessWrapper)) {
                            // A parameter becomes a column only when the new schedule offers a
                            // field with the same parameter id; the first such field is taken.
                            var field = scheduleFields.FirstOrDefault(field => field.ParameterId == parameterAccessWrapper!.ElementId);

                            if (field != null) {
                                //We add the parameter to schedule
                                parameterIndexToSchedulingField.Add(i, field);
                            }
                        }
                    }
                }

                var usedScheduleParameters = new List<UnlinkedParameterDefinition>();

                // Fields are added in the order of _scheduleParameters, not in the order they were
                // found. usedScheduleParameters keeps that same order, so position j in it is the
                // j-th added field, and the header grouping below uses these positions as column
                // indices.
                for (var i = 0; i < scheduleParameters.Count; i++) {
                    if (parameterIndexToSchedulingField.TryGetValue(i, out var schedulableField)) {
                        _ = schedule.Definition.AddField(schedulableField);
                        usedScheduleParameters.Add(scheduleParameters[i]);
                    }
                }

                // Walks runs of adjacent parameters with the same GroupTypeId. Each pass sets
                // addedColumns to one past the run's last index, and the next run starts there.
                // Example: groups A, A, B, C, C, C give runs 0 to 1, 2, and 3 to 5, and the loop
                // ends when groupStartIndex reaches 6.
                for (int groupStartIndex = 0, addedColumns = 0;
                     groupStartIndex < usedScheduleParameters.Count;
                     groupStartIndex = addedColumns) {
                    // get current type
                    var definition = usedScheduleParameters[groupStartIndex];
                    addedColumns = groupStartIndex + 1;
                    for (; addedColumns < usedScheduleParameters.Count; addedColumns++) {
                        if (definition.GroupTypeId != usedScheduleParameters[addedColumns].GroupTypeId) {
                            break;
                        }
                    }

                    // merge cells (if > 1 column)
                    if (addedColumns - 1 > groupStartIndex) {
                        var name = LabelUtils.GetLabelForGroup(definition.GroupTypeId);
                        // Header row 0, spanning columns groupStartIndex to addedColumns - 1, gets
                        // the display label of the run's parameter group.
                        schedule.GroupHeaders(0, groupStartIndex, 0, addedColumns - 1, name);
                    }
                }

                // Commit comes before the view switch, so the schedule is part of the committed
                // document when it is made the active view.
                transaction.Commit();

                uiDocument.ActiveView = schedule;
            }

            return new ForwardedCommandResult(Result.Succeeded);
        }

        /// <inheritdoc />
        public bool IsCommandAvailable(ForwardedCommandParameter parameter) => true;

        /// <summary>
        /// Shows a modal options dialog owned by the Revit main window and returns the chosen
        /// classification, or Unknown when the dialog is not confirmed. It offers Fenestration and
        /// FenestrationDoor, plus a cancel entry that maps to Unknown.
        /// </summary>
        private ElementClassification AskForElementClassification(IntPtr mainWindowHandle, IReadOnlyList<ElementClassification> availableClassifications) {
            var cancelText = GlobalTranslation.Instance.Tx("Abbrechen", 1000, 21);

            var menuEntries = new[] {
                CreateClassificationMenuItem(ElementClassification.Fenestration, availableClassifications),
                CreateClassificationMenuItem(ElementClassification.FenestrationDoor, availableClassifications),
                new MenuEntry<ElementClassification>(cancelText, ElementClassification.Unknown, false, false, true, true),
            };

            var dialogTitle = GlobalTranslation.Instance.Tx("Auswahl des Elementtyps", 1000, 209);
            var description = GlobalTranslation.Instance.Tx("Wählen Sie einen Elementtyp für die Bauteilliste:", 1000, 210);

            var viewModel = new OptionsDialogViewModel<ElementClassification>(dialogTitle, description, menuEntries);
            var view = ViewFactory.Create<OptionsDialogView>(viewModel);

            var results = ((System.Windows.Window)view).ShowDialog(mainWindowHandle);

            if (!results) {
                return ElementClassification.Unknown;
            }

            return viewModel.Result;
        }

        private MenuEntry<ElementClassification> CreateClassificationMenuItem(
            ElementClassification classification,
            IReadOnlyList<ElementClassification> availableClassifications
        ) {
            var text = classification.AsDisplayableText();
            // An entry is enabled only if its classification has at least one collected element,
            // which is what the dictionary lookup in Execute relies on.
            var isEnabled = availableClassifications.Contains(classification);

            return new MenuEntry<ElementClassification>(text, classification, true, false, false, isEnabled);
        }

        /// <summary>
        /// Maps a classification to the Revit category the schedule is created for.
        /// WindowProtection uses WindowProtectionCategory, a value cast from an integer, and every
        /// other value, including Unknown, throws.
        /// </summary>
        private static BuiltInCategory GetCategoryFromClassType(ElementClassification classification) {
            switch (classification) {
            case ElementClassification.Fenestration:
                return BuiltInCategory.OST_Windows;
            case ElementClassification.FenestrationDoor:
                return BuiltInCategory.OST_Doors;
            case ElementClassification.WindowProtection:
                return WindowProtectionCategory;
            default:
                throw new ArgumentOutOfRangeException(nameof(classification), classification, null);
            }
        }

        private const BuiltInCategory WindowProtectionCategory = (BuiltInCategory)(-2000173);

        /// <summary>
        /// The order of this list is the column order of the schedule. Entries with no matching
        /// field on any element of the chosen classification are left out.
        /// </summary>
        private readonly List<UnlinkedParameterDefinitionType> _scheduleParameters = new List<UnlinkedParameterDefinitionType>() {
            UnlinkedParameterDefinitionType.ElementIdIdentifier,
            UnlinkedParameterDefinitionType.ElevationIdentifier,
            UnlinkedParameterDefinitionType.Quantity,
            UnlinkedParameterDefinitionType.ElevationArticleNumberIdentifier,
            UnlinkedParameterDefinitionType.ElevationNameIdentifier,
            UnlinkedParameterDefinitionType.ElevationDescriptionIdentifier,
            UnlinkedParameterDefinitionType.ElevationNoteIdentifier,
            UnlinkedParameterDefinitionType.ElevationPositionIdentifier,
            UnlinkedParameterDefinitionType.ElevationWorkspaceIdentifier,
            UnlinkedParameterDefinitionType.ElevationConstructionElementLabelIdentifier,
            UnlinkedParameterDefinitionType.ElevationFabricationPartNumberIdentifier,
            UnlinkedParameterDefinitionType.ElevationRoomNumberIdentifier,
            UnlinkedParameterDefinitionType.ElevationRoomNameIdentifier,
            UnlinkedParameterDefinitionType.ElevationSidemarkIdentifier,
            UnlinkedParameterDefinitionType.ElevationFabricationIncludedInPrefabricationIdentifier,
            UnlinkedParameterDefinitionType.AngleOpeningIdentifier,
            UnlinkedParameterDefinitionType.AngleWallIdentifier,
            UnlinkedParameterDefinitionType.HandingIdentifier,
            UnlinkedParameterDefinitionType.ProductNumberIdentifier,
            UnlinkedParameterDefinitionType.GlazingIdentifier,
            UnlinkedParameterDefinitionType.GlassStructureIdentifier,
            UnlinkedParameterDefinitionType.WindowTypeInformationIdentifier,
            UnlinkedParameterDefinitionType.ConstructionHeightIdentifier,
            UnlinkedParameterDefinitionType.ConstructionWidthIdentifier,
            UnlinkedParameterDefinitionType.DesignHeightIdentifier,
            UnlinkedParameterDefinitionType.DesignWidthIdentifier,
            UnlinkedParameterDefinitionType.WindowProtectionTypeInformationIdentifier,
        };
    }
}
