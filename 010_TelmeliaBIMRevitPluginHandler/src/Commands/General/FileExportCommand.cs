/*
 * Exports fenestration elements the user chooses to a B2L file. Execute collects every
 * fenestration element in the document, turns each into an export dialog entry with CreateElement,
 * shows the selection dialog, and passes the checked entries as ElevationXmlElement objects to
 * TryExportB2L. TryExportB2L asks for a target path and writes through a zip exporter that wraps
 * an XML exporter built with a curtain wall and a generic shape builder. On a write failure it
 * removes the file and rethrows. IsCommandAvailable enables the command only when some element
 * passing the elevation filter classifies as a known fenestration type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.B2L;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class FileExportCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;
            ParameterDescriptionGroupFactory groupFactory = new ParameterDescriptionGroupFactory(uiDocument.Document.DisplayUnitSystem);
            ElementSelectionExportViewModel exportViewModel = new ElementSelectionExportViewModel(true, groupFactory, ElementSelectionExportType.Export);
            // The current Revit selection, converted to integer ids, is handed to CreateElement
            // for every collected element.
            List<int> selectedElements = uiDocument.Selection.GetElementIds().Select((ElementId item) => item.IntegerValue).ToList();
            List<ElementSelectionExportElement> viewElements = (from filteredElement in FenestrationElementCollector.Collect(uiDocument.Document)
                                                                select exportViewModel.CreateElement(selectedElements, filteredElement)).ToList();
            exportViewModel.ApplyFrom(viewElements);
            // Cancelling the selection dialog returns before any save dialog is shown.
            if (!ViewFactory.Create<ElementSelectionView>(exportViewModel).ShowDialog(parameter.UiApplication.MainWindowHandle))
            {
                return new ForwardedCommandResult(Result.Cancelled);
            }
            // Only checked entries are exported, so the second constructor argument is always true
            // here; with nothing checked an empty list still reaches the save dialog and exporter.
            return new ForwardedCommandResult(TryExportB2L((from element in exportViewModel.Elements
                                                            where element.Checked
                                                            select element).Select((ElementSelectionExportElement element) => new ElevationXmlElement<Element>(element.FenestrationElement, element.Checked)).ToList<ElevationXmlElement<Element>>()));
        }

        /// <summary>
        /// Returns Cancelled when the save dialog is dismissed and Succeeded after writing; a
        /// failed write is rethrown rather than returned as a result.
        /// </summary>
        private static Result TryExportB2L(IReadOnlyList<ElevationXmlElement<Element>> elevationXmlElements)
        {
            string fileDialogFilter = FileFormat.CreateFilter(GlobalTranslation.Instance.Tx("Unterstützte Formate", 1000, 352, Array.Empty<string>()), new FileFormat[]
            {
                FileFormat.B2L
            });
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = fileDialogFilter,
                DefaultExt = fileDialogFilter,
                Title = GlobalTranslation.Instance.Tx("Dateiexport", 0, 0, Array.Empty<string>())
            };
            // ShowDialog returns bool?, and both null and false count as cancelled.
            if (!saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                return Result.Cancelled;
            }
            string fileName = saveFileDialog.FileName;
            // The exporter receives the curtain wall builder first and the generic builder second.
            ElevationZipExporter<Element> elevationZipExporter = new ElevationZipExporter<Element>(new ElevationXmlExporter<Element>(new IElevationShapeBuilder<Element>[]
            {
                new CurtainWallElevationShapeBuilder(),
                new GenericElevationShapeBuilder<Element>()
            }));
            try
            {
                elevationZipExporter.WriteToFile(fileName, elevationXmlElements.ToArray<ElevationXmlElement<Element>>());
            }
            catch (Exception ex)
            {
                LoggerSingleton.Instance.AddException(ex);
                // Any partly written file at the chosen path is deleted before the error dialog,
                // and the exception is then rethrown so the caller sees the failure.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Der Export ist fehlgeschlagen.", 1000, 351, Array.Empty<string>()), string.Empty, false);
                throw;
            }
            // The chosen path, prefixed with a line break, is passed as the message argument.
            EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Die Datei wurde erfolgreich exportiert:#1", 1000, 350, new string[]
            {
                Environment.NewLine + fileName
            }), string.Empty, false);
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            if (parameter.UiApplication?.ActiveUIDocument?.Document == null)
            {
                return false;
            }
            ElementFilter elementFilter = FilterFactory.CreateElevationFilter();
            // Any stops at the first element with a known classification, so the check ends as
            // soon as one exportable element is found.
            return parameter.UiApplication.ActiveUIDocument.Document.CollectElements(elementFilter).Any((Element element) => FenestrationElementCollector.Classify(element) != FenestrationElementType.Unknown);
        }
    }
}
