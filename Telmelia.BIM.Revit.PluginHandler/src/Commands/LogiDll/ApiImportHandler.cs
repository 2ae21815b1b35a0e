/*
 * Runs family generation for one elevation model, either after the user edits it in a selection
 * dialog or directly for a replacement. CreateElevation seeds the dialog with one element built
 * from the input and reads hosting, classification, sill height, shape and work plane from the
 * user's choices. It then combines those choices with the environment settings into an
 * EditElevationWorkProvider. ReplaceElevation skips the dialog and takes shape and work plane from
 * the new elevation itself. Both paths end in GenerateFamily, which runs an
 * ElevationFamilyGenerator for the handler's document.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public sealed class ApiImportHandler
    {
        private readonly UIDocument _uiDocument;

        private readonly Guid _configurationKey;

        private readonly EnvironmentSettings _environmentSettings;

        private readonly EnvironmentInformation _environmentInformation;

        /// <summary>
        /// The reference arguments are checked for null here, so the methods can use them without
        /// checks. The configuration key is a value type and is accepted as given, including
        /// Guid.Empty.
        /// </summary>
        public ApiImportHandler(UIDocument uiDocument, Guid configurationKey, EnvironmentSettings environmentSettings,
            EnvironmentInformation environmentInformation)
        {
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
            _configurationKey = configurationKey;
            _environmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
            _environmentInformation = environmentInformation ??
                                      throw new ArgumentNullException(nameof(environmentInformation));
        }

        /// <summary>
        /// replaceElementId is not inspected here; it is handed unchanged to the work provider.
        /// </summary>
        public ResponseResult CreateElevation(ElevationModel elevation,
            long? replaceElementId = null)
        {
            if (elevation is null)
            {
                throw new ArgumentNullException(nameof(elevation));
            }

            var parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(_uiDocument.Document
                .DisplayUnitSystem);
            var viewModel = new ElementSelectionImportViewModel(false, parameterDescriptionGroupFactory, _environmentSettings);

            // Exactly one element goes into the dialog, and the Single call after the dialog
            // relies on that: it throws if the dialog leaves zero or several items.
            var elements = new[] {viewModel.CreateElement(elevation)};

            viewModel.ApplyFrom(elements);

            var result = ViewFactory.Create<ElementSelectionView>(viewModel)
                .ShowDialog(_uiDocument.Application.MainWindowHandle);

            // ShowDialog returns a nullable bool. Only an explicit false counts as cancelled, so
            // both true and null continue to generation.
            if (result == false)
            {
                return ResponseResult.Cancelled;
            }

            var requestElement = viewModel.Elements.Items.Single();

            var familyHostingBehavior = requestElement.ElementHosting.SelectedItem.Tag;

            var elementClassification = requestElement.ElementCategory.SelectedItem.Classification;

            var sillHeight = requestElement.ElementCategory.SelectedItem.SillHeight.Value;

            // The settings are read on every call, so a change to the environment settings takes
            // effect on the next import without rebuilding the handler.
            var pinElements = _environmentSettings.PinElements;

            var transferParameters = _environmentSettings.TransferParameters;

            var useMatchPlacement = _environmentSettings.UseMatchPlacement;

            var elevationShape = requestElement.ElementShape.SelectedItem.Tag;

            var elevationWorkPlane = requestElement.Elevation.ElevationWorkPlane;

            // The shape comes from the dialog selection, while the work plane comes from the
            // element's elevation model.
            var elevationWorkSettings = new ElevationWorkSettings(elevationShape, elevationWorkPlane);

            // The provider receives the dialog element's elevation model, not the elevation
            // argument, so any edits made in the dialog are carried into generation.
            var elevationWorkProvider = new EditElevationWorkProvider(requestElement.Elevation, elevationWorkSettings,
                replaceElementId, elementClassification, familyHostingBehavior, sillHeight, _uiDocument, pinElements,
                transferParameters, useMatchPlacement);

            return GenerateFamily(elevationWorkProvider);
        }

        /// <summary>
        /// No dialog is shown and no match-placement setting is passed. The document argument goes
        /// to the work provider, while GenerateFamily still builds its generator on the handler's
        /// own document.
        /// </summary>
        public ResponseResult ReplaceElevation(ElevationModel newElevation, Element oldElevation,
            Document document)
        {
            var pinElements = _environmentSettings.PinElements;

            var transferParameters = _environmentSettings.TransferParameters;

            var elevationWorkSettings =
                new ElevationWorkSettings(newElevation.ElevationShape, newElevation.ElevationWorkPlane);

            var elevationWorkProvider = new ReplaceElevationWorkProvider(newElevation, elevationWorkSettings,
                oldElevation, document, pinElements, transferParameters);

            return GenerateFamily(elevationWorkProvider);
        }

        /// <summary>
        /// A new generator is created on every call. The single provider is wrapped in a
        /// one-element array, and the generator's result is returned unchanged.
        /// </summary>
        private ResponseResult GenerateFamily(IElevationWorkProvider elevationWorkProvider)
        {
            var familyGenerator =
                new ElevationFamilyGenerator(_uiDocument.Document, _uiDocument.Application.MainWindowHandle,
                    _configurationKey, _environmentSettings, _environmentInformation);

            return familyGenerator.Generate(new[] {elevationWorkProvider});
        }
    }
}
