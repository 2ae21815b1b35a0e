/*
 * Places callouts on the active floor plan that refer to the drafting views matched to
 * fenestration elements the user picks. Execute checks that the active view is a floor plan, then
 * calls PromptForFenestrationElementSelection to run the pick. It keeps only picked elements that
 * a collector scoped to that view returns, classifies them through FenestrationElementCollector,
 * and asks DraftingViewController for each one's drafting view. Elements with a drafting view get
 * a callout from CalloutFactory; the rest are gathered and reported together in one dialog at the
 * end. IsCommandAvailable requires an open document and an active view that allows callout
 * placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.SelectionFilter;
using Telmelia.BIM.Shared.Logging;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class CalloutCommand : IForwardedCommand
    {
        /// <summary>
        /// On true, selectedElementIds holds the picked ids and may be empty; on false it stays
        /// null and the caller must not read it.
        /// </summary>
        private static bool PromptForFenestrationElementSelection(UIDocument uiDocument, out IReadOnlyList<ElementId> selectedElementIds)
        {
            selectedElementIds = null;

            try
            {
                DraftingViewSelectionFilter selectionFilter = new DraftingViewSelectionFilter();
                // The current selection is passed through the same DraftingViewSelectionFilter
                // used for picking, so only elements the pick itself would accept are offered as
                // preselection; the rest are dropped without notice.
                List<Reference> preSelection = uiDocument.Selection.GetElementIds().Select((ElementId elementId) => uiDocument.Document.GetElement(elementId)).Where(selectionFilter.AllowElement).Select((Element element) => new Reference(element)).ToList();
                string prompt = GlobalTranslation.Instance.Tx("Wählen Sie ein verknüpftes Fensterbauelement in der aktuellen Ansicht.", 1000, 150, Array.Empty<string>());
                IList<Reference> selectedReferences = uiDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, prompt, preSelection);
                selectedElementIds = selectedReferences.Select((Reference elementReference) => elementReference.ElementId).ToList();
                return true;
            }
            catch (Exception ex)
            {
                // Cancelling the pick and Revit's InvalidOperationException both end quietly with
                // false and a low-priority log entry; any other exception is logged and rethrown
                // to the caller.
                Autodesk.Revit.Exceptions.OperationCanceledException operationCanceledException = ex as Autodesk.Revit.Exceptions.OperationCanceledException;
                if (operationCanceledException == null)
                {
                    Autodesk.Revit.Exceptions.InvalidOperationException invalidOperationException = ex as Autodesk.Revit.Exceptions.InvalidOperationException;
                    if (invalidOperationException == null)
                    {
                        LoggerSingleton.Instance.AddException(ex);
                        throw;
                    }
                    LoggerSingleton.Instance.AddMessage(invalidOperationException.Message, LoggerPriority.Low);
                    return false;
                }
                LoggerSingleton.Instance.AddMessage(operationCanceledException.Message, LoggerPriority.Low);
                return false;
            }
        }

        /// <summary>
        /// Each early exit (wrong view type, aborted pick, empty pick, nothing in the view) returns
        /// Cancelled after an optional message; reaching the end returns Succeeded.
        /// </summary>
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            UIDocument activeUIDocument = parameter.UiApplication.ActiveUIDocument;
            string caption = GlobalTranslation.Instance.Tx("Erstellen des Detailausschnitts", 1000, 64, Array.Empty<string>());
            ViewPlan activeView;
            // The assignment inside the condition only runs when the view type is FloorPlan; when
            // either test fails the method returns, so activeView is always set below this block.
            if (activeUIDocument.ActiveView.ViewType != ViewType.FloorPlan || (activeView = (activeUIDocument.ActiveView as ViewPlan)) == null)
            {
                EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Die aktuelle Ansicht ist keine Draufsicht.", 1000, 65, Array.Empty<string>()), caption, false);
                return new ForwardedCommandResult(Result.Cancelled);
            }
            IReadOnlyList<ElementId> selectedElementIds;
            if (!PromptForFenestrationElementSelection(activeUIDocument, out selectedElementIds))
            {
                return new ForwardedCommandResult(Result.Cancelled);
            }
            // Finishing the pick without choosing anything returns true with zero ids, which is
            // why this case has its own message.
            if (selectedElementIds.Count == 0)
            {
                EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Es wurde kein verknüpftes Fensterbauelement gewählt.", 1000, 66, Array.Empty<string>()), caption, false);
                return new ForwardedCommandResult(Result.Cancelled);
            }
            List<Element> selectedElements = selectedElementIds.Select((ElementId elementId) => activeUIDocument.Document.GetElement(elementId)).ToList();
            // Collecting with the view's Id yields only the elements in that view, so a picked
            // element counts only if its Id is among them; for example, 3 picked elements with 1
            // outside the view leave 2.
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(activeUIDocument.Document, activeView.Id);
            ICollection<ElementId> elementsOnView = filteredElementCollector.ToElementIds();
            List<Element> elementsVisibleOnView = selectedElements.Where((Element selectedElement) => elementsOnView.Contains(selectedElement.Id)).ToList();
            if (elementsVisibleOnView.Count == 0)
            {
                EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Keines der gewählten Fensterbauelemente befindet sich in der aktuellen Ansicht.", 1000, 67, Array.Empty<string>()), caption, false);
                return new ForwardedCommandResult(Result.Cancelled);
            }
            DraftingViewController draftingViewController = new DraftingViewController(activeUIDocument.Document);
            // A HashSet keeps each identical " - type: element" line once in the final report.
            HashSet<string> missingDraftingViews = new HashSet<string>();
            foreach (FenestrationElement<Element> fenestrationElement in FenestrationElementCollector.Collect(elementsVisibleOnView))
            {
                ViewDrafting viewDrafting;
                if (draftingViewController.TryGetDraftingView(fenestrationElement.DraftingViewIdentifier, out viewDrafting))
                {
                    CalloutFactory.CreateCallout(fenestrationElement.Source, activeView, viewDrafting);
                }
                else
                {
                    // The line is built from the Name of TypeId and of ElementId, with no callout
                    // created for this element.
                    missingDraftingViews.Add(" - " + fenestrationElement.TypeId.Name + ": " + fenestrationElement.ElementId.Name);
                }
            }
            if (missingDraftingViews.Count > 0)
            {
                // The heading, a blank line, then one missing element per line; this dialog is
                // informational and does not change the result.
                EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Für folgende Fensterbauelemente konnte keine Zeichenansicht gefunden werden:", 1000, 68, Array.Empty<string>()) + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, missingDraftingViews), caption, false);
            }
            // Succeeded is returned even when some or all elements had no drafting view.
            return new ForwardedCommandResult(Result.Succeeded);
        }

        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            // The null-conditional chain returns false without throwing when there is no
            // application, active UI document or document.
            if (parameter.UiApplication?.ActiveUIDocument?.Document == null)
            {
                return false;
            }
            return ViewPlacementValidator.IsCalloutPlacementAllowed(parameter.UiApplication.ActiveUIDocument.ActiveView);
        }
    }
}
