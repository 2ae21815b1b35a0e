/*
 * Creates a schedule view for one classification of fenestration elements in the active document
 * and makes that view active. Execute collects the fenestration elements and offers their distinct
 * classifications in an options dialog. It then passes the chosen classification, together with
 * the full element list, to ViewScheduleFactory. ElementClassification.Unknown serves as the
 * cancel signal between the dialog helper and Execute. IsCommandAvailable requires an open
 * document and an active view that allows element placement. It also requires at least one element
 * that passes the elevation filter and classifies as something other than Unknown.
 */
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.OptionsDialog.ViewModels;
using Telmelia.BIM.Revit.Dialogs.OptionsDialog.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Shared.Windows.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class ScheduleCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
                throw new ArgumentNullException(nameof(parameter));

            var document = parameter.UiApplication
                .ActiveUIDocument
                .Document;

            var fenestrationElements = FenestrationElementCollector.Collect(document)
                .ToList();

            // Only the classifications actually present in the document are offered, with
            // duplicates removed and sorted by numeric enum value so the order in the dialog is
            // stable.
            var classifications = fenestrationElements
                .Select(fenestrationElement => fenestrationElement.Classification)
                .Distinct()
                .OrderBy(item => (int)item)
                .ToList();

            var classification = AskForElementClassification(
                parameter.UiApplication.MainWindowHandle,
                classifications);

            // Unknown here means the dialog was dismissed or nothing was selected, so no schedule
            // is created.
            if (ElementClassification.Unknown == classification)
                return new ForwardedCommandResult(ResponseResult.Canceled);

            // The factory receives every collected element, not just those of the chosen
            // classification, together with that classification.
            var viewSchedule = new ViewScheduleFactory(document)
                .Create(classification, fenestrationElements);

            parameter.UiApplication.ActiveUIDocument.ActiveView = viewSchedule;
            return new ForwardedCommandResult(ResponseResult.Successful);
        }

        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
                throw new ArgumentNullException(nameof(parameter));

            // The null-conditional chain returns false when there is no UI application, no active
            // UI document or no document.
            if (parameter.UiApplication?.ActiveUIDocument?.Document is null)
                return false;

            if (!ViewPlacementValidator.IsElementPlacementAllowed(
                parameter.UiApplication.ActiveUIDocument.ActiveView))
                return false;

            var filter = FilterFactory.CreateElevationFilter(
                false);

            // Any stops at the first element that classifies as something other than Unknown, so
            // the check does not classify the whole collection.
            return parameter.UiApplication.ActiveUIDocument.Document
                .CollectElements(filter)
                .Any(element =>
                 ElementClassification.Unknown != FenestrationElementCollector.Classify(element));
        }

        /// <summary>
        /// Builds one option per classification, labeled with its translated enum text and tagged
        /// with the enum value, and preselects the first option. It returns Unknown when the dialog
        /// returns false or no option is selected, which also covers an empty classification list.
        /// </summary>
        private static ElementClassification AskForElementClassification(
            IntPtr mainWindowHandle,
            IReadOnlyCollection<ElementClassification> classifications)
        {
            var optionEntries = classifications.Select(classification =>
                new OptionEntry<ElementClassification>(
                    EnumTranslation.Get(classification),
                    classification))
                .ToArray();

            var viewModel = new OptionsDialogViewModel<ElementClassification>()
            {
                Title =
                {
                    Value = TranslationSingleton.Instance.Tx("Auswahl des Elementtyps")
                },
                Message =
                {
                    Value = TranslationSingleton.Instance
                        .Tx("Wählen Sie einen Elementtyp für die Bauteilliste:")
                }
            };

            viewModel.Options.Items.AddRange(optionEntries);
            viewModel.Options.SelectedItem = optionEntries.FirstOrDefault();

            var view = ViewFactory.Create<OptionsDialogView>(viewModel);

            if (!view.ShowDialog(mainWindowHandle) || viewModel.Options.SelectedItem is null)
                return ElementClassification.Unknown;

            return viewModel.Options.SelectedItem.Tag;
        }
    }
}
