/*
 * Works out what is needed to bring a set of existing elements in line with a generated family,
 * where each element may be assigned an elevation instance guid. Deprecated symbols are collected
 * from the ids of all assigned elements and kept when their LogiKal origin guid matches the
 * elevation's. Requirements are built per assignment and repeats are dropped by a comparer. A
 * classification the elevation cannot accept is swapped for its base compatible classification.
 * GetPlacementActions makes the same swap, so a generated symbol pairs with the assignments whose
 * requirement it serves, further filtered by hosting behavior.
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
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.PluginHandler.WorkProvider
{
    public sealed class SynchronizationElevationWorkProvider : IElevationWorkProvider
    {
        private readonly Document _document;
        private readonly bool _pinElements;
        private readonly bool _transferParameters;
        /// <summary>
        /// Maps each existing element to the elevation instance guid it should receive; a null
        /// value means no instance is assigned and later resolves to Guid.Empty.
        /// </summary>
        private readonly IReadOnlyDictionary<FenestrationElement<Element>, Guid?> _elementInstanceAssignment;

        public SynchronizationElevationWorkProvider(Core.ElevationModels.ElevationModel elevation, ElevationWorkSettings elevationWorkSettings,
            Document document, bool pinElements, bool transferParameters, IReadOnlyDictionary<FenestrationElement<Element>, Guid?> elementInstanceAssignment)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            ElevationWorkSettings = elevationWorkSettings ?? throw new ArgumentNullException(nameof(elevationWorkSettings));
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _pinElements = pinElements;
            _transferParameters = transferParameters;
            _elementInstanceAssignment = elementInstanceAssignment ?? throw new ArgumentNullException(nameof(elementInstanceAssignment));
        }

        public Core.ElevationModels.ElevationModel Elevation { get; }

        public ElevationWorkSettings ElevationWorkSettings { get; }


        public IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements()
        {
            // The ids of every assigned element go to the collector together, so symbols reached
            // from any of them are checked.
            var elementIds = _elementInstanceAssignment.Keys.Select(key => key.ElementId.Id).ToArray();

            var collector = new FamilySymbolCollector(_document);

            foreach (var element in collector.GetDistinct(elementIds)) {
                if (!FenestrationElementCollector.TryCollect(element, out var fenestrationElement)) {
                    continue;
                }

                if (!(fenestrationElement.ElementOrigin is LogiKalElementOrigin origin)) {
                    continue;
                }

                // With no LogiKal origin on the elevation, every candidate fails here and nothing
                // is yielded.
                if (!(Elevation.ElementOrigin is LogiKalElementOrigin elevationOrigin)) {
                    continue;
                }

                if (origin.Guid != elevationOrigin.Guid) {
                    continue;
                }

                yield return fenestrationElement;
            }
        }

        public IEnumerable<ElevationWorkRequirement> GetRequirements()
        {
            // Requirements the comparer treats as equal are yielded once; two elements with the
            // same classification, template type and height produce a single requirement.
            var comparer = new ElevationWorkRequirementEqualityComparer();
            var hasAlreadyRequirement = new HashSet<ElevationWorkRequirement>(comparer);

            foreach (var assignment in _elementInstanceAssignment) {
                var element = assignment.Key.Source;
                var fallbackElementClassification = assignment.Key.Classification;

                var compatibleClassifications = Elevation.ElementClassification.GetCompatibles();
                var baseClassification = Elevation.ElementClassification.GetCompatible();

                // An assigned classification the elevation cannot take is swapped for the
                // elevation's base compatible classification. The requirement then asks for a
                // template that fits the elevation, and placement matches on this same
                // classification.
                if (!compatibleClassifications.Contains(fallbackElementClassification)) {
                    fallbackElementClassification = baseClassification;
                }

                var elementHostingBehavior = element.GetHostingBehavior();
                // An assignment whose hosting behavior needs no template is skipped entirely and
                // adds no requirement.
                var requiredTemplateType = ElevationWorkSettings.GetRequiredTemplateType(elementHostingBehavior);
                if (!requiredTemplateType.HasValue) {
                    continue;
                }

                // Feet are converted to millimeters, so 10 ft becomes 3048 mm; elements lacking
                // the parameter all get height 0 and may collapse into one requirement.
                var height = new ElementParameterController(element, false).TryGetParameter(UnlinkedParameterDefinitionType.FamilyCurrentElevationHeight, out var parameter) && parameter.HasValue
                    ? UnitConverter.FeetToMillimeter(parameter.Double)
                    : 0d;

                var requirement = new ElevationWorkRequirement(fallbackElementClassification, requiredTemplateType.Value, height);

                // HashSet.Add returns false for a duplicate, so a requirement already seen is
                // skipped.
                if (!hasAlreadyRequirement.Add(requirement)) {
                    continue;
                }

                yield return  requirement;
            }
        }

        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol, Core.Worker.WorkUnitMessenger workUnitMessenger)
        {
            // These checks run lazily, only once the iterator is enumerated.
            if (familySymbol is null) {
                throw new ArgumentNullException(nameof(familySymbol));
            }
            if (workUnitMessenger is null) {
                throw new ArgumentNullException(nameof(workUnitMessenger));
            }

            // A symbol that cannot be read as a fenestration element yields no placement actions.
            if (!FenestrationElementCollector.TryCollect(familySymbol, out var fenestrationElement)) {
                yield break;
            }

            var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();

            foreach (var assignment in _elementInstanceAssignment) {
                // This substitution has to stay identical to the one in GetRequirements; if an
                // assignment's classification is not compatible, it is matched as the base
                // classification, which is what its generated symbol carries.
                var elementClassification = Elevation.ElementClassification.GetCompatibles().Contains(assignment.Key.Classification)
                    ? assignment.Key.Classification
                    : Elevation.ElementClassification.GetCompatible();
                if (fenestrationElement.Classification != elementClassification) {
                    continue;
                }

                var element = assignment.Key.Source;

                // A symbol only replaces elements with the same hosting behavior, so a hosted and
                // an unhosted element with the same classification get different symbols.
                if (element.GetHostingBehavior() != familySymbolHostingBehavior) {
                    continue;
                }

                // A null assignment becomes Guid.Empty, and an unmatched guid falls back to
                // ElevationInstance.Empty.
                var elevationInstanceGuid = assignment.Value.GetValueOrDefault(Guid.Empty);
                var elevationInstance = Elevation.ElevationInstances.FirstOrDefault(item => item.InstanceGuid == elevationInstanceGuid) ?? ElevationInstance.Empty;


                // One replace action is made for each matching assignment, aimed at that
                // assignment's existing element.
                yield return new ReplacePlacementAction(_document, familySymbol, _pinElements, _transferParameters, element, elevationInstance, workUnitMessenger);
            }
        }
    }
}
