using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    /// <summary>
    /// A command import handler for api functions.
    /// </summary>
    public sealed class ApiImportHandler
    {
        /// <summary>
        /// The ui document.
        /// </summary>
        private readonly UIDocument _uiDocument;

        /// <summary>
        /// The configuration key.
        /// </summary>
        private readonly Guid _configurationKey;

        /// <summary>
        /// The environment settings.
        /// </summary>
        private readonly EnvironmentSettings _environmentSettings;

        /// <summary>
        /// The environment information.
        /// </summary>
        private readonly EnvironmentInformation _environmentInformation;

        /// <summary>
        /// Creates an instance of the <see cref="ApiImportHandler"/> class.
        /// </summary>
        /// <param name="uiDocument">The ui document.</param>
        /// <param name="configurationKey">The configuration key.</param>
        /// <param name="environmentSettings">The environment settings.</param>
        /// <param name="environmentInformation">The environment information.</param>
        public ApiImportHandler(UIDocument uiDocument, Guid configurationKey, EnvironmentSettings environmentSettings, EnvironmentInformation environmentInformation)
        {
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
            _configurationKey = configurationKey;
            _environmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
            _environmentInformation = environmentInformation ?? throw new ArgumentNullException(nameof(environmentInformation));
        }


        /// <summary>
        /// Creates an elevation.
        /// </summary>
        /// <param name="elevation">The elevation.</param>
        /// <param name="replaceElementId">The replace element id.</param>
        /// <returns>The result.</returns>
        public Result CreateElevation(ElevationModel elevation, int? replaceElementId = null)
        {
            if (elevation == null)
            {
                throw new ArgumentNullException(nameof(elevation));
            }

            // Ask for the element type and element placement
            var parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(_uiDocument.Document.DisplayUnitSystem);
            var elementSelectionViewModel = new ElementSelectionImportViewModel(false, parameterDescriptionGroupFactory, _environmentSettings);
            var elementImports = new[] { elementSelectionViewModel.CreateElement(elevation) };
            elementSelectionViewModel.ApplyFrom(elementImports);
            // Cancelling the dialog returns Cancelled, and no family is generated.
            if (!ViewFactory.Create<ElementSelectionView>(elementSelectionViewModel).ShowDialog(_uiDocument.Application.MainWindowHandle))
            {
                return Result.Cancelled;
            }

            // Import logic
            var importDataModel = elementSelectionViewModel.Elements.Single();
            var hostingBehavior = importDataModel.ElementHosting.SelectedItem.HostingBehavior;
            var elevationClassification = importDataModel.ElementCategory.SelectedItem.Classification;
            // Value is read without a null check, so the selected category must supply a sill
            // height.
            var sillHeight = importDataModel.ElementCategory.SelectedItem.SillHeight.Value;
            var isPinned = _environmentSettings.PinElementSettings.IsPinned;
            var useMatchPlacement = _environmentSettings.PlacementSettings.UseMatchPlacement;
            // Pinning and match placement come from the environment settings, not from the dialog.
            var replaceWorkProvider = new EditElevationWorkProvider(importDataModel.Elevation, replaceElementId, elevationClassification, hostingBehavior, sillHeight, _uiDocument, isPinned, useMatchPlacement);
            return GenerateFamily(replaceWorkProvider);
        }

        /// <summary>
        /// Replaces an elevation.
        /// </summary>
        /// <param name="newElevation">The new elevation.</param>
        /// <param name="oldElevation">The old elevation.</param>
        /// <param name="document">The document.</param>
        /// <param name="isPinned">Indicates whether the element should be pinned.</param>
        /// <returns>The result.</returns>
        public Result ReplaceElevation(ElevationModel newElevation, Element oldElevation, Document document, bool isPinned)
        {
            var replaceWorkProvider = new ReplaceElevationWorkProvider(newElevation, oldElevation, document, isPinned);
            return GenerateFamily(replaceWorkProvider);
        }

        /// <summary>
        /// Creates a revit document holding all generated families.
        /// </summary>
        /// <param name="elevationWorkProvider">The elevation work provider.</param>
        /// <returns>The result.</returns>
        private Result GenerateFamily(IElevationWorkProvider elevationWorkProvider)
        {
            var familyGenerator = new ElevationFamilyGenerator(_uiDocument.Document, _uiDocument.Application.MainWindowHandle, _configurationKey, _environmentSettings, _environmentInformation);
            return !familyGenerator.Generate(new[] { elevationWorkProvider }) ? Result.Failed : Result.Succeeded;
        }
    }
}
