/*
 * Supplies elevation work for a generated family that the user places by hand. The requirement
 * comes entirely from constructor values rather than from a model element. Nothing is marked as
 * deprecated. GetPlacementActions yields one action, either match or manual placement, depending
 * on _useMatchPlacement. The shared document, symbol and flags are passed to that action
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim {
    public sealed class SimpleAsBimUserPlacementElevationWorkProvider : IElevationWorkProvider {
        private readonly UIDocument _uiDocument;
        private readonly FamilyHostingBehavior _familyHostingBehavior;
        private readonly ElementClassification _elementClassification;
        /// <summary>
        /// Used as given in the requirement; no unit conversion happens here.
        /// </summary>
        private readonly int _sillHeight;
        private readonly bool _pinElements;
        private readonly bool _transferParameters;
        /// <summary>
        /// Chooses between MatchPlacementAction and ManualPlacementAction.
        /// </summary>
        private readonly bool _useMatchPlacement;

        public SimpleAsBimUserPlacementElevationWorkProvider(
            ElevationModel elevation,
            ElevationWorkSettings elevationWorkSettings,
            UIDocument uiDocument,
            FamilyHostingBehavior familyHostingBehavior,
            ElementClassification elementClassification,
            int sillHeight,
            bool pinElements,
            bool transferParameters,
            bool useMatchPlacement) {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            ElevationWorkSettings = elevationWorkSettings ?? throw new ArgumentNullException(nameof(elevationWorkSettings));
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
            _familyHostingBehavior = familyHostingBehavior;
            _elementClassification = elementClassification;
            _sillHeight = sillHeight;
            _pinElements = pinElements;
            _transferParameters = transferParameters;
            _useMatchPlacement = useMatchPlacement;
        }

        public ElevationModel Elevation { get; }

        public ElevationWorkSettings ElevationWorkSettings { get; }

        public IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements() {
            // Nothing is replaced in this mode, so no symbols are reported.
            yield break;
        }

        public IEnumerable<ElevationWorkRequirement> GetRequirements() {
            // A hosting behaviour with no template type yields no requirement at all.
            TemplateType? templateType = ElevationWorkSettings.GetRequiredTemplateType(_familyHostingBehavior);
            if(templateType.HasValue) {
                yield return new ElevationWorkRequirement(_elementClassification, templateType.Value, _sillHeight);
            }
        }

        /// <summary>
        /// The checks below run on the first enumeration, because the method is an iterator.
        /// </summary>
        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol, WorkUnitMessenger workUnitMessenger) {
            if(familySymbol == null) {
                throw new ArgumentNullException(nameof(familySymbol));
            }
            if(workUnitMessenger == null) {
                throw new ArgumentNullException(nameof(workUnitMessenger));
            }

            // Exactly one action is yielded, and both branches receive the same arguments.
            if(_useMatchPlacement) {
                yield return new MatchPlacementAction(_uiDocument, familySymbol, _pinElements, _transferParameters, workUnitMessenger);
            }
            else {
                yield return new ManualPlacementAction(_uiDocument, familySymbol, _pinElements, _transferParameters, workUnitMessenger);
            }
        }
    }
}
