using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A class to select an element using a dialog for api functions.
    /// </summary>
    public sealed class ApiElementSelection
    {
        /// <summary>
        /// The ui document.
        /// </summary>
        private readonly UIDocument _uiDocument;

        /// <summary>
        /// Creates an instance of the <see cref="ApiElementSelection"/> class.
        /// </summary>
        /// <param name="uiDocument">The ui document.</param>
        public ApiElementSelection(UIDocument uiDocument)
        {
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
        }

        /// <summary>
        /// Tries to select an fenestration element.
        /// </summary>
        /// <param name="elementExportType">The element export type.</param>
        /// <param name="fenestrationElement">The selected fenestration element.</param>
        /// <returns>Indicates whether the selection has been confirmed.</returns>
        public bool TrySelectElement(ElementSelectionExportType elementExportType, out FenestrationElement<Element> fenestrationElement)
        {
            var parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(_uiDocument.Document.DisplayUnitSystem);
            var exportViewModel = new ElementSelectionExportViewModel(false, parameterDescriptionGroupFactory, elementExportType);

            // Only the current Revit selection is offered in the dialog. Ids are compared as
            // integers, so a collected element appears only if its id matches a selected id.
            var selectedElements = _uiDocument.Selection.GetElementIds().Select(item => item.IntegerValue).ToList();
            var elements = FenestrationElementCollector.Collect(_uiDocument.Document)
                .Where(filteredElement => selectedElements.Contains(filteredElement.ElementId.Id))
                .Select(filteredElement => exportViewModel.CreateElement(selectedElements, filteredElement))
                .ToList();
            // The dialog is filled from the filtered list, so an empty selection gives a dialog
            // with nothing to choose.
            exportViewModel.ApplyFrom(elements);

            // A cancelled or closed dialog leaves the out value null and returns false, so callers
            // must check the result before using it.
            if (!ViewFactory.Create<ElementSelectionView>(exportViewModel).ShowDialog(_uiDocument.Application.MainWindowHandle))
            {
                fenestrationElement = null;
                return false;
            }

            // A confirmed dialog is assumed to have a selected element; this line reads it without
            // a null check.
            fenestrationElement = exportViewModel.SelectedElement.FenestrationElement;
            return true;
        }
    }
}
