/*
 * Exports fenestration elements that the user chooses into a B2L file. Execute fills an export
 * selection dialog with every fenestration element of the active document, passing the current
 * Revit selection along with each one, and hands the rows left checked to TryExportB2L.
 * TryExportB2L asks for a target path and writes an elevation zip through an XML exporter that
 * uses two shape builders. IsCommandAvailable enables the command only when the document holds at
 * least one elevation-filtered element classified as something other than Other.
 */
using System;
using System.Linq;

using Autodesk.Revit.UI;

using Microsoft.Win32;

using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Windows.MVVM;

using DB = Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class FileExportCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;

            ParameterDescriptionGroupFactory parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(uiDocument.Document.DisplayUnitSystem);

            ElementSelectionExportViewModel exportViewModel = new ElementSelectionExportViewModel(true, parameterDescriptionGroupFactory, ElementSelectionExportType.Export);

            // The current selection is converted to long ids and given to CreateElement for every
            // row, so each row is built knowing what was selected in Revit when the command
            // started.
            var selectedElements = uiDocument.Selection.GetElementIds().Select(ElementIdConverter.AsLong).ToList();

            var exportElements = FenestrationElementCollector
                .Collect(uiDocument.Document)
                .Select(filteredElement => exportViewModel.CreateElement(selectedElements, filteredElement))
                .ToList();

            exportViewModel.ApplyFrom(exportElements);

            // Closing the dialog without confirming ends the command with Cancel, and nothing is
            // written.
            if (!ViewFactory.Create<ElementSelectionView>(exportViewModel).ShowDialog(parameter.UiApplication.MainWindowHandle))
            {
                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            // Only checked rows are exported, so the Checked flag passed to each
            // ElevationXmlElement is true for all of them; with nothing checked, an empty list
            // still goes on to the save dialog and exporter.
            ResponseResult responseResult = TryExportB2L(exportViewModel.Elements.Items
                .Where(element => element.Checked)
                .Select(element => new ElevationXmlElement<DB.Element>(element.FenestrationElement, element.Checked))
                .ToList());

            return new ForwardedCommandResult(responseResult);
        }

        private static ResponseResult TryExportB2L(
            System.Collections.Generic.IReadOnlyList<ElevationXmlElement<DB.Element>> elevationXmlElements)
        {
            string filter = FileFormat.CreateFilter(
                TranslationSingleton.Instance.Tx("Unterstützte Formate"),
                FileFormat.B2L);

            SaveFileDialog saveFileDialog = new SaveFileDialog(){
                Filter = filter,
                DefaultExt = filter,
                Title = TranslationSingleton.Instance.Tx("Dateiexport")
            };

            // A null dialog result counts as cancelled.
            if (!saveFileDialog.ShowDialog().GetValueOrDefault(false))
            {
                return ResponseResult.Cancel;
            }

            string fileName = saveFileDialog.FileName;

            // The XML exporter receives the curtain-wall shape builder ahead of the generic one.
            ElevationZipExporter<DB.Element> elevationZipExporter = new ElevationZipExporter<DB.Element>(new ElevationXmlExporter<DB.Element>(new IElevationShapeBuilder<DB.Element>[]{
                new CurtainWallElevationShapeBuilder(), new GenericElevationShapeBuilder<DB.Element>()
            }));

            try
            {
                elevationZipExporter.WriteToFile(fileName, elevationXmlElements.ToArray());
            }
            catch (Exception exception)
            {
                LoggerSingleton.Instance.AddException(exception);

                // A partly written file is removed so that a failed export leaves nothing at the
                // chosen path. The error is then shown and rethrown, so Execute returns no result
                // in this case.
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }

                string translatedMessage = TranslationSingleton.Instance
                    .Tx("Der Export ist fehlgeschlagen.");

                EnhancedMessageBoxViewFactory.ShowDialog(translatedMessage, false);

                throw;
            }

            // The #1 placeholder in the translated text is replaced by a line break followed by
            // the full path.
            string translatedMessageFormat = TranslationSingleton.Instance
                .Tx("Die Datei wurde erfolgreich exportiert:#1", Environment.NewLine + fileName);

            EnhancedMessageBoxViewFactory.ShowDialog(translatedMessageFormat, false);

            return ResponseResult.Ok;
        }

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

            var elevationFilter = FilterFactory.CreateElevationFilter(false);

            // Scans the document's elevation-filtered elements and stops at the first one
            // classified as something other than Other.
            return parameter.UiApplication.ActiveUIDocument.Document.CollectElements(elevationFilter)
                .Any(element => FenestrationElementCollector.Classify(element) != Core.ElevationModels.ElementClassification.Other);
        }
    }
}
