/*
 * Shows the element selection dialog for the fenestration elements currently selected in Revit and
 * returns the one the user confirms.
 */
using System;
using System.Linq;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiElementSelection
    {
        private readonly UIDocument _uiDocument;

        public ApiElementSelection(UIDocument uiDocument)
        {
            // A null document is rejected at construction, so TrySelectElement can use it without
            // checks.
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
        }

        public bool TrySelectElement(ElementSelectionExportType elementExportType,
            out FenestrationElement<Autodesk.Revit.DB.Element> fenestrationElement)
        {
            var parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(_uiDocument.Document.DisplayUnitSystem);
            var exportViewModel = new ElementSelectionExportViewModel(false, parameterDescriptionGroupFactory, elementExportType);

            // Ids are converted to long so they can be compared with the collected elements'
            // ElementId.Id.
            var selectedElements = _uiDocument.Selection.GetElementIds().Select(el => el.AsLong()).ToList();
            // Collects every fenestration element in the document and keeps only those in the
            // current selection, so the dialog lists just those.
            var elementSelectionExportElements = FenestrationElementCollector.Collect(_uiDocument.Document)
                .Where(filteredElement => selectedElements.Contains(filteredElement.ElementId.Id))
                .Select(filteredElement => exportViewModel.CreateElement(selectedElements, filteredElement))
                .ToList();
            exportViewModel.ApplyFrom(elementSelectionExportElements);

            // ShowDialog returning false means the dialog was closed without confirming; the out
            // value is then null.
            if (!ViewFactory.Create<ElementSelectionView>(exportViewModel)
                    .ShowDialog(_uiDocument.Application.MainWindowHandle)) {
                fenestrationElement = null;
                return false;
            }

            // Returns the element that was selected in the dialog's list when it was confirmed.
            fenestrationElement = exportViewModel.Elements.SelectedItem.FenestrationElement;
            return true;
        }
    }
}
