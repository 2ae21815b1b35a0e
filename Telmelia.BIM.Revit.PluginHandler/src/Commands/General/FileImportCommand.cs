/*
 * Imports elevations from one or more L2B or ElleLia files and generates Revit families for the
 * ones the user keeps checked. Execute reads each chosen file with the importer for its format and
 * warns once per file extension when any elevation comes from deprecated project metadata. It then
 * fills an import selection dialog with every elevation from every file. CreateWorkProvider turns
 * each checked row into an EditElevationWorkProvider from the row's choices and the environment
 * settings, and ElevationFamilyGenerator processes them all in one call. The importers' scopes are
 * disposed after the dialog is cancelled or after generation returns. IsCommandAvailable gates the
 * command on the active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Microsoft.Win32;

using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Localization;
using Path = System.IO.Path;

using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class FileImportCommand : IForwardedCommand
    {
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            // One filter offers both formats together; each file is still matched by format below,
            // so a single dialog can mix L2B and ElleLia files.
            string fileDialogFilter = FileFormat.CreateFilter(
                TranslationSingleton.Instance.Tx("Unterstützte Formate"),
                FileFormat.L2B,
                FileFormat.ElleLia);

            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = fileDialogFilter,
                DefaultExt = fileDialogFilter,
                Title = TranslationSingleton.Instance.Tx("Dateiimport"),
                Multiselect = true,
                CheckFileExists = true
            };

            if (!openFileDialog.ShowDialog().GetValueOrDefault(false))
            {
                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            HashSet<string> deprecatedFiles = new HashSet<string>();

            List<TempDirectoryScope<IReadOnlyList<ElevationModel>>> elevationSets = new List<TempDirectoryScope<IReadOnlyList<ElevationModel>>>();
            
            foreach (string fileName in openFileDialog.FileNames)
            {
                ProjectImporter importer;

                // The importer is chosen per file by format match, with L2B tested first.
                if (FileFormat.L2B.Matches(fileName))
                {
                    importer = new L2BProjectImporter();
                }
                else if (FileFormat.ElleLia.Matches(fileName))
                {
                    importer = new ElleliaProjectImporter();
                }
                else
                {
                    // Files matching neither format are skipped without a message.
                    continue;
                }
                
                // The returned scope holds the imported elevations and is kept undisposed until
                // the end of the command, so its content stays available to the dialog and to
                // generation.
                var importerResult = importer.ReadFromFile(fileName);
                    
                if (importerResult.Content.Any(elevation => elevation.Project.Metadata.IsDeprecated()))
                {
                    // The set is keyed on the lowercased extension, so several deprecated files of
                    // one format produce a single warning.
                    deprecatedFiles.Add(Path.GetExtension(fileName).ToLower());
                }

                elevationSets.Add(importerResult);
            }

            // Reached when every chosen file was skipped because it matched no known format.
            if (elevationSets.Count == 0)
            {
                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            if (deprecatedFiles.Count > 0)
            {
                foreach (string format in deprecatedFiles)
                {
                    // The warning's result is ignored, and the import continues however the dialog
                    // is closed.
                    ShowDeprecatedMessage(format);
                }
            }

            ParameterDescriptionGroupFactory parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(parameter.UiApplication.ActiveUIDocument.Document.DisplayUnitSystem);

            ElementSelectionImportViewModel importViewModel = new ElementSelectionImportViewModel(true, parameterDescriptionGroupFactory, parameter.EnvironmentSettings);

            List<ElementSelectionImportElement> importElements = new List<ElementSelectionImportElement>();

            foreach (TempDirectoryScope<IReadOnlyList<ElevationModel>> elevationSet in elevationSets)
            {
                // Rows from all files are merged into one list, so the dialog shows every
                // elevation together.
                importElements.AddRange(elevationSet.Content.Select(elevation => importViewModel.CreateElement(elevation)));
            }

            importViewModel.ApplyFrom(importElements);

            if (!ViewFactory.Create<ElementSelectionView>(importViewModel).ShowDialog(parameter.UiApplication.MainWindowHandle))
            {
                // The scopes must be released on this path too, because the DisposeAll call after
                // generation is not reached.
                elevationSets.DisposeAll();

                return new ForwardedCommandResult(ResponseResult.Cancel);
            }

            // Only checked rows become work providers, each built from that row's current dropdown
            // selections.
            IElevationWorkProvider[] workProviders = importViewModel.Elements.Items
                .Where(element => element.Checked)
                .Select(element => CreateWorkProvider(element, parameter))
                .ToArray();

            ResponseResult result = new ElevationFamilyGenerator(
                parameter.UiApplication.ActiveUIDocument.Document,
                parameter.UiApplication.MainWindowHandle,
                parameter.ConfigurationKey,
                parameter.EnvironmentSettings,
                parameter.EnvironmentInformation)
                .Generate(workProviders);

            elevationSets.DisposeAll();

            return new ForwardedCommandResult(result);
        }
        
        /// <summary>
        /// The #1 placeholder is replaced by the lowercased extension, which Path.GetExtension
        /// returns with its leading dot.
        /// </summary>
        private static bool ShowDeprecatedMessage(string fileExtension)
        {
            string translatedMessageFormat = TranslationSingleton.Instance.Tx("Es wird versucht eine veraltete #1 zu importieren. Unter Umständen stehen nicht alle Funktionen des Plugins für diesen Import zur Verfügung.", fileExtension);

            return EnhancedMessageBoxViewFactory.ShowDialog(translatedMessageFormat, false);
        }

        private static IElevationWorkProvider CreateWorkProvider(ElementSelectionImportElement importElement, ForwardedCommandParameter parameter)
        {
            // These flags come from the shared environment settings, so every provider built in
            // one run gets the same values.
            bool pinElements = parameter.EnvironmentSettings.PinElements;
            bool transferParameters = parameter.EnvironmentSettings.TransferParameters;
            bool useMatchPlacement = parameter.EnvironmentSettings.UseMatchPlacement;

            UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;

            ElevationModel elevation = importElement.Elevation;

            // A linked elevation passes its link's element id, cast to int; an unlinked one passes
            // null.
            int? parentLinkReference = elevation.RevitLink.IsLinked ? (int)elevation.RevitLink.ElementId : (int?)null;

            FamilyHostingBehavior elementHosting = importElement.ElementHosting.SelectedItem.Tag;

            ElementClassification elementClassification = importElement.ElementCategory.SelectedItem.Classification;

            int elementSillHeight = importElement.ElementCategory.SelectedItem.SillHeight.Value;

            // The shape tag selected in the row is paired with the elevation's own work plane.
            ElevationWorkSettings elevationWorkSettings = new ElevationWorkSettings(importElement.ElementShape.SelectedItem.Tag, elevation.ElevationWorkPlane);
            
            return new EditElevationWorkProvider(
                elevation,
                elevationWorkSettings,
                parentLinkReference,
                elementClassification,
                elementHosting,
                elementSillHeight,
                uiDocument,
                pinElements,
                transferParameters,
                useMatchPlacement);
        }
        
        /// <summary>
        /// Throws only for a null parameter; otherwise availability depends on an open document and
        /// on ViewPlacementValidator allowing element placement in the active view.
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

            return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication.ActiveUIDocument.ActiveView);
        }
    }
}
