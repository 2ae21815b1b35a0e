/*
 * Lets the user pick fenestration elements in a floor plan, then places a callout on that plan for
 * each one whose drafting view can be found. Execute first checks the active view, then
 * PromptForFenestrationElementSelection runs the pick. The picked elements are narrowed to those
 * the active view shows before FenestrationElementCollector turns them into models. Each model's
 * DraftingViewIdentifier is looked up through a DraftingViewController: hits go to CalloutFactory,
 * and misses are gathered and reported in one message at the end. IsCommandAvailable gates the
 * command on the active view through ViewPlacementValidator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Events;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Validation;
using Telmelia.BIM.Revit.PluginHandler.SelectionFilter;
using DB = Autodesk.Revit.DB;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Localization;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class CalloutCommand : IForwardedCommand
    {
        /// <summary>
        /// Returns true with the picked ids, or false when the pick is cancelled or Revit rejects
        /// it. In the false case selectedElementIds stays null, so callers must test the return
        /// value before reading it. Any other exception is logged and rethrown.
        /// </summary>
        private static bool PromptForFenestrationElementSelection(UIDocument uiDocument, out IReadOnlyList<ElementId> selectedElementIds)
        {
            selectedElementIds = null;

            try
            {
                DraftingViewSelectionFilter selectionFilter = new DraftingViewSelectionFilter();

                // Elements selected before the command started are offered as preselection, but
                // only those the same filter accepts, so the pick never starts with an element the
                // user could not pick.
                var preselectionElements = uiDocument.Selection
                    .GetElementIds()
                    .Select(elementId => uiDocument.Document.GetElement(elementId))
                    .Where(selectionFilter.AllowElement)
                    .Select(element => new Reference(element))
                    .ToList();

                string selectionPrompt = TranslationSingleton.Instance.Tx("Wählen Sie ein verknüpftes Fensterbauelement in der aktuellen Ansicht.");

                // PickObjects blocks until the user finishes or cancels; cancelling surfaces as an
                // exception, not as an empty list.
                IList<Reference> selectedElements = uiDocument.Selection.PickObjects(
                    ObjectType.Element,
                    selectionFilter,
                    selectionPrompt,
                    preselectionElements);

                selectedElementIds = selectedElements
                    .Select(elementReference => elementReference.ElementId)
                    .ToList();

                return true;
            }
            catch (Exception exception)
            {
                switch (exception)
                {
                    // Revit raises this when the user aborts the pick, for example with Escape; it
                    // is a normal outcome, so it is logged at debug level only.
                    case Autodesk.Revit.Exceptions.OperationCanceledException operationCanceled:
                        LoggerSingleton.Instance.AddMessage(
                            operationCanceled.Message,
                            LoggerPriority.Debug);

                        return false;
                    case Autodesk.Revit.Exceptions.InvalidOperationException invalidOperation:
                        LoggerSingleton.Instance.AddMessage(
                            invalidOperation.Message,
                            LoggerPriority.Debug);

                        return false;
                    default:
                        // Unexpected failures are recorded before the bare throw, which rethrows
                        // the original exception with its stack for the caller to handle.
                        LoggerSingleton.Instance.AddException(exception);
                        throw;
                }
            }
        }
        
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;

            // Both checks are needed: the ViewType test rejects views other than floor plans, and
            // the pattern match binds activeView as a ViewPlan for the visibility collector and
            // callout creation further down.
            if (uiDocument.ActiveView.ViewType != ViewType.FloorPlan || !(uiDocument.ActiveView is ViewPlan activeView))
            {
                string translatedMessage = TranslationSingleton.Instance
                    .Tx("Die aktuelle Ansicht ist keine Draufsicht.");

                EnhancedMessageBoxViewFactory.ShowDialog(translatedMessage, false);

                return new ForwardedCommandResult(ResponseResult.Cancel);
            }
            
            if (!PromptForFenestrationElementSelection(uiDocument, out IReadOnlyList<ElementId> selectedElementIds))
            {
                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            // The pick can succeed with no elements when the user finishes without picking
            // anything; this is reported rather than silently doing nothing.
            if (selectedElementIds.Count == 0)
            {
                string translatedMessage = TranslationSingleton.Instance
                    .Tx("Es wurde kein verknüpftes Fensterbauelement gewählt.");

                EnhancedMessageBoxViewFactory.ShowDialog(translatedMessage, false);

                return new ForwardedCommandResult(ResponseResult.Cancel);
            }
            
            List<Element> selectedElements = selectedElementIds
                .Select(elementId => uiDocument.Document.GetElement(elementId))
                .ToList();

            // A collector scoped to the view id yields the ids of elements visible in that view,
            // so a picked element that the plan does not show is dropped in the next step.
            var activeViewIdSet = new FilteredElementCollector(uiDocument.Document, activeView.Id).ToElementIds();

            var elementsVisibleOnView = selectedElements
                .Where(selectedElement => activeViewIdSet.Contains(selectedElement.Id))
                .ToList();

            if (elementsVisibleOnView.Count == 0)
            {
                string translatedMessage = TranslationSingleton.Instance
                    .Tx("Keines der gewählten Fensterbauelemente befindet sich in der aktuellen Ansicht.");

                EnhancedMessageBoxViewFactory.ShowDialog(translatedMessage, false);

                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            DraftingViewController viewController = new DraftingViewController(uiDocument.Document);

            // A set, so two models that produce the same type name and element name add only one
            // line to the final report.
            HashSet<string> collectionNoDraftingViewCreated = new HashSet<string>();

            foreach (Core.FenestrationElements.FenestrationElement<Element> elementRevitDocumentModel in FenestrationElementCollector.Collect(elementsVisibleOnView))
            {
                if (viewController.TryGetDraftingView(elementRevitDocumentModel.DraftingViewIdentifier, out ViewDrafting draftingView))
                {
                    // The callout is created in the active plan for the model's Source element and
                    // refers to the drafting view that was found.
                    CalloutFactory.CreateCallout(elementRevitDocumentModel.Source, activeView, draftingView);
                }
                else
                {
                    // A missing drafting view does not stop the loop; for example, a model with
                    // type name A and element name B adds the line " - A: B".
                    collectionNoDraftingViewCreated.Add(
                        $" - {elementRevitDocumentModel.TypeId.Name}: {elementRevitDocumentModel.ElementId.Name}");
                }
            }

            // The command still returns Ok after this report, because callouts for the other
            // elements have already been created.
            if (collectionNoDraftingViewCreated.Count > 0)
            {
                string translatedMessage = TranslationSingleton.Instance.Tx(
                    "Für folgende Fensterbauelemente konnte keine Zeichenansicht gefunden werden:")
                                           + $"{Environment.NewLine}{Environment.NewLine}"
                                           + $"{string.Join(Environment.NewLine, collectionNoDraftingViewCreated)}";

                EnhancedMessageBoxViewFactory.ShowDialog(translatedMessage, false);
            }

            return new ForwardedCommandResult(ResponseResult.Ok);
        }
        
        /// <summary>
        /// Throws only for a null parameter; with no open document it returns false without asking
        /// the validator.
        /// </summary>
        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            if (parameter.UiApplication?.ActiveUIDocument?.Document == null)
            {
                return false;
            }

            return ViewPlacementValidator.IsCalloutPlacementAllowed(parameter.UiApplication.ActiveUIDocument.ActiveView);
        }
    }
}
