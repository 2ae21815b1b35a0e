/*
 * Supplies elevation work that swaps existing family instances for a newly generated family
 * symbol. The instances chosen are those sharing the element type of one given element.
 * GetDeprecatedElements reports that element's family symbols whose origin is
 * SimpleAsBimElementOrigin. GetRequirements derives at most one template requirement from the
 * element's hosting behaviour, classification and sill height. GetPlacementActions yields one
 * ReplacePlacementAction per matching instance. All three members are iterators, so their work
 * runs only when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.FamilyGeneration.EqualityComparer;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim {
    public sealed class SimpleAsBimReplaceElevationWorkProvider : IElevationWorkProvider {
        /// <summary>
        /// The element whose type selects the instances to replace, and whose parameters feed the
        /// requirement.
        /// </summary>
        private readonly Element _replaceElement;
        private readonly Document _document;
        /// <summary>
        /// Passed unchanged to every ReplacePlacementAction, together with _transferParameters.
        /// </summary>
        private readonly bool _pinElements;
        private readonly bool _transferParameters;

        public SimpleAsBimReplaceElevationWorkProvider(
            ElevationModel elevation,
            ElevationWorkSettings elevationWorkSettings,
            Element replaceElement,
            Document document,
            bool pinElements,
            bool transferParameters) {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            ElevationWorkSettings = elevationWorkSettings ?? throw new ArgumentNullException(nameof(elevationWorkSettings));
            _replaceElement = replaceElement ?? throw new ArgumentNullException(nameof(replaceElement));
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _pinElements = pinElements;
            _transferParameters = transferParameters;
        }

        public ElevationModel Elevation { get; }

        public ElevationWorkSettings ElevationWorkSettings { get; }

        public IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements() {
            FamilySymbolCollector familySymbolCollector = new FamilySymbolCollector(_document);
            // The collector takes ids as long values, so the Revit id is converted first.
            long replaceId = ElementIdConverter.AsLong(_replaceElement.Id);
            // Symbols without a fenestration container, or with another origin, are skipped.
            foreach(FamilySymbol familySymbol in familySymbolCollector.GetDistinct(new[] { replaceId })) {
                if(FenestrationElementCollector.TryCollect(familySymbol, out FenestrationElement<FamilySymbol> container) &&
                    container.ElementOrigin is SimpleAsBimElementOrigin) {
                    yield return container;
                }
            }
        }

        public IEnumerable<ElevationWorkRequirement> GetRequirements() {
            FamilyHostingBehavior hostingBehavior = _replaceElement.GetHostingBehavior();

            ElementClassification elementClassification =
                FenestrationElementCollector.Classify(_replaceElement);

            // The sill height is stored in feet and converted to millimetres; a missing or
            // valueless parameter gives 0. For example, 3 ft becomes 914.4 mm.
            double sillHeight =
                new ElementParameterController(_replaceElement).TryGetParameter(
                    UnlinkedParameterDefinitionType.FamilySillHeight, out IParameter sillHeightParameter) &&
                    sillHeightParameter.HasValue
                    ? UnitConverter.FeetToMillimeter(sillHeightParameter.Double)
                    : 0;

            // When the settings give no template type for this hosting behaviour, the sequence is
            // empty.
            TemplateType? templateType = ElevationWorkSettings.GetRequiredTemplateType(hostingBehavior);
            if(templateType.HasValue) {
                yield return new ElevationWorkRequirement(elementClassification, templateType.Value, sillHeight);
            }
        }

        /// <summary>
        /// Because this is an iterator, the null checks run on the first enumeration and not at the
        /// call.
        /// </summary>
        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol, WorkUnitMessenger workUnitMessenger) {
            if(familySymbol == null) {
                throw new ArgumentNullException(nameof(familySymbol));
            }
            if(workUnitMessenger == null) {
                throw new ArgumentNullException(nameof(workUnitMessenger));
            }

            /* Um alle alten Familien des Katalogs auszutauschen, sollen die Instanzen anhand des FamilyType ausgefiltert
             * werden. Dementsprechend muss im Fentster- bzw. Türtonnen-Element auf den FamilyType bzw. das FamilySymbol
             * geprüft werden. Der FamilyType aus der ElementType welches den Platzhalterparameter enthält, kann nicht
             * genutzt werden, da der FamilyType des FamilySymbols nicht eingelesen wird und so mit dem Istzustand
             * verglichen werden würde. */
            ElementType targetReplaceEntityType = _replaceElement.GetElementType();
            // The hosting behaviour is taken from the new symbol, so only instances hosted the
            // same way are replaced.
            FamilyHostingBehavior familySymbolHostingBehavior = familySymbol.GetHostingBehavior();
            ElementIdEqualityComparer elementIdComparer = new ElementIdEqualityComparer();
            // Instances are matched by the element type id of the replace element. For example,
            // every window of that type in the document is matched when the window hosting
            // behaviour also matches.
            List<FamilyInstance> familyInstances = _document.CollectElements<FamilyInstance>()
                .Where(element => elementIdComparer.Equals(element.GetElementType().Id, targetReplaceEntityType.Id) &&
                    element.GetHostingBehavior() == familySymbolHostingBehavior).ToList();
            // Only instances returned as fenestration containers receive an action.
            IEnumerable<FenestrationElement<FamilyInstance>> familyInstanceContainers = FenestrationElementCollector.Collect(familyInstances);

            foreach(FenestrationElement<FamilyInstance> familyInstanceContainer in familyInstanceContainers) {
                // The container's Source instance is the one being replaced.
                yield return new ReplacePlacementAction(_document, familySymbol, _pinElements,
                    _transferParameters, familyInstanceContainer.Source, ElevationInstance.Empty, workUnitMessenger);
            }
        }
    }
}
