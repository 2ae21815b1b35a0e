/*
 * Works out what is needed to replace one chosen Revit element with a generated family: which
 * existing family symbols the change makes outdated, which template the new family needs, and
 * where it goes. GetDeprecatedElements keeps the family symbols collected for the replace element
 * whose LogiKal origin guid matches the elevation's. GetRequirements builds at most one
 * requirement from the replace element's hosting behavior, classification and height.
 * GetPlacementActions yields one replace action for each family instance that shares the replace
 * element's type and the new symbol's hosting behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.FamilyGeneration.EqualityComparer;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.PluginHandler.WorkProvider
{
    public sealed class ReplaceElevationWorkProvider : IElevationWorkProvider
    {
        private readonly Element _replaceElement;
        private readonly Document _document;
        /// <summary>
        /// Passed unchanged to every ReplacePlacementAction built here, as is the flag below.
        /// </summary>
        private readonly bool _pinElements;
        private readonly bool _transferParameters;

        public ReplaceElevationWorkProvider(Core.ElevationModels.ElevationModel elevation, ElevationWorkSettings elevationWorkSettings, Element replaceElement, Document document, bool pinElements, bool transferParameters)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            ElevationWorkSettings = elevationWorkSettings ?? throw new ArgumentNullException(nameof(elevationWorkSettings));
            _replaceElement = replaceElement ?? throw new ArgumentNullException(nameof(replaceElement));
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _pinElements = pinElements;
            _transferParameters = transferParameters;
        }

        public Core.ElevationModels.ElevationModel Elevation { get; }

        public ElevationWorkSettings ElevationWorkSettings { get; }


        public IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements()
        {
            var collector = new FamilySymbolCollector(_document);
            // Only this single id is handed to the collector, so only symbols reached from the
            // replace element are considered.
            var targetReplaceElementId = _replaceElement.Id.AsLong();
            var elements = collector.GetDistinct(new[] { targetReplaceElementId });

            foreach (var element in elements) {
                if (!FenestrationElementCollector.TryCollect(element, out var fenestrationElement)) {
                    continue;
                }

                if (!(fenestrationElement.ElementOrigin is LogiKalElementOrigin origin)) {
                    continue;
                }

                // If the elevation has no LogiKal origin, this check fails for every element and
                // the sequence comes out empty.
                if (!(Elevation.ElementOrigin is LogiKalElementOrigin elevationOrigin)) {
                    continue;
                }

                // Only symbols from the same LogiKal source as this elevation count as deprecated;
                // a symbol with a different origin guid is left alone.
                if (origin.Guid != elevationOrigin.Guid) {
                    continue;
                }

                yield return fenestrationElement;
            }
        }

        public IEnumerable<ElevationWorkRequirement> GetRequirements()
        {
            var replaceHostingBehavior = _replaceElement.GetHostingBehavior();
            var classification = FenestrationElementCollector.Classify(_replaceElement);

            // The height parameter is read in feet and turned into millimeters, so 10 ft gives
            // 3048 mm; a missing or valueless parameter gives 0.
            var height = new ElementParameterController(_replaceElement, false).TryGetParameter(UnlinkedParameterDefinitionType.FamilyCurrentElevationHeight, out var parameter) && parameter.HasValue
                ? UnitConverter.FeetToMillimeter(parameter.Double)
                : 0d;

            var requiredTemplateType = ElevationWorkSettings.GetRequiredTemplateType(replaceHostingBehavior);

            // When the settings ask for no template for this hosting behavior, no requirement is
            // produced and the sequence is empty.
            if (requiredTemplateType.HasValue) {
                yield return new ElevationWorkRequirement(classification, requiredTemplateType.Value, height);
            }
        }

        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol, Core.Worker.WorkUnitMessenger workUnitMessenger)
        {
            // As an iterator method, these argument checks run only when enumeration starts, not
            // when the method is called.
            if (familySymbol is null) {
                throw new ArgumentNullException(nameof(familySymbol));
            }
            if (workUnitMessenger is null) {
                throw new ArgumentNullException(nameof(workUnitMessenger));
            }

            var targetReplaceEntityType = _replaceElement.GetElementType();
            var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();
            var elementIdComparer = new ElementIdEqualityComparer();

            // An instance is replaced only if it has the same type as the replace element and the
            // same hosting behavior as the new symbol, so a symbol with a different hosting
            // behavior yields no actions.
            var collectedInstances = _document.CollectElements<FamilyInstance>()
                .Where(element => elementIdComparer.Equals(element.GetElementType().Id, targetReplaceEntityType.Id) && element.GetHostingBehavior() == familySymbolHostingBehavior)
                .ToList();

            foreach (var fenestrationElement in FenestrationElementCollector.Collect(collectedInstances)) {
                // Instances without a LogiKal origin look up Guid.Empty instead of an instance
                // guid.
                var elevationInstanceGuid = fenestrationElement.ElementOrigin is LogiKalElementOrigin origin ? origin.InstanceGuid : Guid.Empty;

                // When no elevation instance carries the guid, ElevationInstance.Empty is used so
                // the action still gets an instance.
                var elevationInstance = Elevation.ElevationInstances.FirstOrDefault(item => item.InstanceGuid == elevationInstanceGuid) ?? ElevationInstance.Empty;

                yield return new ReplacePlacementAction(_document, familySymbol, _pinElements, _transferParameters, fenestrationElement.Source, elevationInstance, workUnitMessenger);
            }
        }
    }
}
