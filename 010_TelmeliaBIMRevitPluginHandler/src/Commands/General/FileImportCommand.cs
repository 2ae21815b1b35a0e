/*
 * Reads one or more L2B or ElleLia files chosen in an open dialog, each into a temporary-directory
 * scope that holds its elevation models. When a file contains a model whose project metadata is
 * deprecated, a warning is shown. All models from all files are listed in one import selection
 * dialog. CreateWorkProvider turns each checked entry into an EditElevationWorkProvider, using the
 * entry's hosting, category and sill height choices plus environment settings, and
 * ElevationFamilyGenerator generates families from them. The scopes are disposed only after the
 * dialog is cancelled or generation returns, so their content stays available through both steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    /// <summary>
    /// Imports L2B and ElleLia files, lets the user pick elevations, and generates families for the
    /// checked ones.
    /// </summary>
    public sealed class FileImportCommand : IForwardedCommand
    {
        /// <summary>
        /// Returns Cancelled when the file dialog is dismissed, no chosen file has a recognised
        /// format, or the selection dialog is cancelled; otherwise Succeeded or Failed according to
        /// the generator's result.
        /// </summary>
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            string fileDialogFilter = FileFormat.CreateFilter(GlobalTranslation.Instance.Tx("Unterstützte Formate", 1000, 352, Array.Empty<string>()), new FileFormat[]
            {
                FileFormat.L2B,
                FileFormat.ElleLia
            });
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = fileDialogFilter,
                DefaultExt = fileDialogFilter,
                Title = GlobalTranslation.Instance.Tx("Dateiimport", 1000, 353, Array.Empty<string>()),
                Multiselect = true,
                CheckFileExists = true
            };
            // ShowDialog returns bool?, and both null and false count as cancelled; the variable
            // is reused later for the generator's result.
            bool? succeeded = openFileDialog.ShowDialog();
            if (!succeeded.GetValueOrDefault())
            {
                return new ForwardedCommandResult(Result.Cancelled);
            }
            List<TempDirectoryScope<IReadOnlyList<ElevationModel>>> elevationSets = new List<TempDirectoryScope<IReadOnlyList<ElevationModel>>>();
            // L2B is tested first, so a name matching both formats uses the L2B importer; names
            // matching neither are skipped without a message.
            foreach (string fileName in openFileDialog.FileNames)
            {
                ProjectImporter importer;
                if (FileFormat.L2B.Matches(fileName))
                {
                    importer = new L2BProjectImporter();
                }
                else
                {
                    if (!FileFormat.ElleLia.Matches(fileName))
                    {
                        continue;
                    }
                    importer = new ElleliaProjectImporter();
                }
                TempDirectoryScope<IReadOnlyList<ElevationModel>> tempDirectoryScope = importer.ReadFromFile(fileName);
                // At most one warning per file, however many of its models are deprecated. The
                // extension is lowercased, so ".L2B" and ".l2b" give the same text and message
                // key.
                if (tempDirectoryScope.Content.Any((ElevationModel elevation) => elevation.Project.Metadata.IsDeprecated()))
                {
                    ShowDeprecatedMessage(parameter.ConfigurationKey, Path.GetExtension(fileName).ToLower());
                }
                elevationSets.Add(tempDirectoryScope);
            }
            // The list is empty only when every chosen file was skipped for its format.
            if (elevationSets.Count == 0)
            {
                return new ForwardedCommandResult(Result.Cancelled);
            }
            UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;
            ParameterDescriptionGroupFactory groupFactory = new ParameterDescriptionGroupFactory(uiDocument.Document.DisplayUnitSystem);
            ElementSelectionImportViewModel importViewModel = new ElementSelectionImportViewModel(true, groupFactory, parameter.EnvironmentSettings);
            List<ElementSelectionImportElement> viewElements = new List<ElementSelectionImportElement>();
            foreach (TempDirectoryScope<IReadOnlyList<ElevationModel>> elevationSet in elevationSets)
            {
                // Entries from all files are concatenated in file order into a single list for the
                // dialog.
                viewElements.AddRange(from elevation in elevationSet.Content
                                      select importViewModel.CreateElement(elevation));
            }
            importViewModel.ApplyFrom(viewElements);
            if (!ViewFactory.Create<ElementSelectionView>(importViewModel).ShowDialog(parameter.UiApplication.MainWindowHandle))
            {
                // Scopes are disposed here because nothing reads them after a cancelled dialog.
                elevationSets.DisposeAll<TempDirectoryScope<IReadOnlyList<ElevationModel>>>();
                return new ForwardedCommandResult(Result.Cancelled);
            }
            // Unchecked elevations produce no work provider and are not generated.
            IElevationWorkProvider[] workProviders = (from element in importViewModel.Elements
                                                      where element.Checked
                                                      select element).Select((ElementSelectionImportElement element) => CreateWorkProvider(element, parameter)).ToArray<IElevationWorkProvider>();
            succeeded = new ElevationFamilyGenerator(parameter.UiApplication.ActiveUIDocument.Document, parameter.UiApplication.MainWindowHandle, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation).Generate(workProviders);
            // Disposal waits until Generate has returned, so the models taken from the scopes'
            // content stay usable while the providers run.
            elevationSets.DisposeAll<TempDirectoryScope<IReadOnlyList<ElevationModel>>>();
            return new ForwardedCommandResult(succeeded.GetValueOrDefault() ? Result.Succeeded : Result.Failed);
        }

        /// <summary>
        /// The message key joins a fixed prefix with the lowercased extension, e.g. ".l2b" gives
        /// "DeprecatedFileImport.l2b", so each format has its own key per configuration.
        /// </summary>
        private static void ShowDeprecatedMessage(Guid configurationKey, string fileExtension)
        {
            string message = GlobalTranslation.Instance.Tx("Es wird versucht eine veraltete #1 zu importieren. Unter Umständen stehen nicht alle Funktionen des Plugins für diesen Import zur Verfügung. Der Import kann dennoch ausgeführt werden.", 1000, 496, new string[]
            {
                fileExtension
            });
            string messageKey = "DeprecatedFileImport" + fileExtension;
            string caption = GlobalTranslation.Instance.Tx("Wichtiger Hinweis!", 999, 2, Array.Empty<string>());
            EnhancedMessageBoxViewFactory.ShowDialog(configurationKey, messageKey, message, caption, false);
        }

        /// <summary>
        /// Combines the global pin and match-placement settings with the hosting behaviour,
        /// classification and sill height selected in this entry; the elevation's RevitId is passed
        /// through as it is, including null.
        /// </summary>
        private static IElevationWorkProvider CreateWorkProvider(ElementSelectionImportElement importElement, ForwardedCommandParameter parameter)
        {
            bool isPinned = parameter.EnvironmentSettings.PinElementSettings.IsPinned;
            bool useMatchPlacement = parameter.EnvironmentSettings.PlacementSettings.UseMatchPlacement;
            UIDocument activeUIDocument = parameter.UiApplication.ActiveUIDocument;
            ElevationModel elevation = importElement.Elevation;
            FamilyHostingBehavior hostingBehavior = importElement.ElementHosting.SelectedItem.HostingBehavior;
            ElementClassification classification = importElement.ElementCategory.SelectedItem.Classification;
            int sillHeight = importElement.ElementCategory.SelectedItem.SillHeight.Value;
            int? revitId = elevation.RevitId;
            return new EditElevationWorkProvider(elevation, revitId, classification, hostingBehavior, sillHeight, activeUIDocument, isPinned, useMatchPlacement);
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
            // Availability depends only on whether the active view allows element placement, not
            // on any file or selection.
            return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication.ActiveUIDocument.ActiveView);
        }
    }
}
