/*
 * Builds the work needed to resynchronise a set of existing fenestration elements with an
 * elevation, where each element is mapped to an optional instance Guid. Deprecated symbols are
 * searched across the ids of all mapped elements. Requirements are produced once per distinct
 * combination as judged by the requirement comparer. Placement pairs a symbol with each mapped
 * element whose classification and hosting behaviour match, and replaces that element.
 * GetRequiredFamilyTypes and GetPlacementActions apply the same fallback to the elevation's
 * default classification, so a change to one must be mirrored in the other.
 */
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.PluginHandler.PlacementActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.PluginHandler.WorkProvider
{
    public sealed class SynchronizationElevationWorkProvider : IElevationWorkProvider
    {
        private readonly Document _document;
        private readonly bool _pinElements;
        /// <summary>
        /// Keys are the existing elements to replace; values are the elevation instance Guids to
        /// assign, where null becomes Guid.Empty at placement.
        /// </summary>
        private readonly IReadOnlyDictionary<FenestrationElement<Element>, Guid?> _elementInstanceAssignment;

        public SynchronizationElevationWorkProvider(ElevationModel elevation,
            Document document,
            bool pinElements,
            IReadOnlyDictionary<FenestrationElement<Element>, Guid?> elementInstanceAssignment)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _pinElements = pinElements;
            _elementInstanceAssignment = elementInstanceAssignment ?? throw new ArgumentNullException(nameof(elementInstanceAssignment));
        }

        public ElevationModel Elevation { get; }

        public IEnumerable<FamilySymbol> GetDeprecatedSymbols()
        {
            // Collects the ids of every mapped element, so symbols used by any of them can be
            // found in one pass.
            var elementIds = _elementInstanceAssignment.Keys.Select(key => key.ElementId.Id).ToArray();
            var collector = new FamilySymbolCollector(_document);
            foreach (var familySymbol in collector.GetDistinct(elementIds))
            {
                if (FenestrationElementCollector.TryCollect<Element>(familySymbol, out var fenestrationElement))
                {
                    if (fenestrationElement.ElementOrigin is LogiKalElementOrigin symbolOrigin &&
                        Elevation.ElementOrigin is LogiKalElementOrigin elevationOrigin &&
                        symbolOrigin.Guid == elevationOrigin.Guid)
                    {
                        yield return familySymbol;
                    }
                }
            }
        }

        public IEnumerable<ElevationWorkRequirement> GetRequiredFamilyTypes()
        {
            var comparer = new ElevationWorkRequirementEqualityComparer();
            // The comparer decides which requirements count as equal. For example, two elements
            // with the same classification, template and sill height yield a single requirement.
            var workRequirements = new HashSet<ElevationWorkRequirement>(comparer);

            foreach (var kv in _elementInstanceAssignment)
            {
                var sourceElement = kv.Key.Source;
                var hostingBehavior = sourceElement.GetHostingBehavior();
                var elementClassification = kv.Key.Classification;
                // A classification the elevation does not accept is replaced by the elevation's
                // default.
                if (!Elevation.ValidElementClassifications.Contains(elementClassification))
                {
                    elementClassification = Elevation.DefaultElementClassification;
                }

                var required = ElevationTemplateRequirement.GetRequiredTemplateType(Elevation.ElevationShape,
                    Elevation.ElevationWorkPlane,
                    hostingBehavior);
                // Elements whose hosting behaviour has no template for this shape and work plane
                // contribute no requirement.
                if (required != null)
                {
                    var controller = new ElementParameterController(sourceElement);
                    // HeightADesign is converted from feet to millimetres, with 0 when the
                    // parameter is missing or has no value.
                    var sillHeightMillimeters = controller.TryGetParameter(UnlinkedParameterDefinitionType.HeightADesign, out var value) && value.HasValue
                        ? UnitConverter.FeetToMillimeter(value.Double)
                        : 0d;
                    var workRequirement = new ElevationWorkRequirement(elementClassification, required.Value, sillHeightMillimeters);
                    // Add returns false for a duplicate, so only the first occurrence of each
                    // requirement is yielded while enumeration continues lazily.
                    if (workRequirements.Add(workRequirement))
                    {
                        yield return workRequirement;
                    }
                }
            }
        }

        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol)
        {
            if (familySymbol is null)
            {
                throw new ArgumentNullException(nameof(familySymbol));
            }

            // A symbol that cannot be collected as a fenestration element has no classification to
            // compare, so it yields no actions.
            if (!FenestrationElementCollector.TryCollect<Element>(familySymbol, out var collected))
            {
                yield break;
            }

            var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();
            foreach (var kv in _elementInstanceAssignment)
            {
                // Compares the classification after the same fallback used in
                // GetRequiredFamilyTypes, so an element remapped to the default
                // matches the symbol generated for it.
                var elementClassification = kv.Key.Classification;
                if (!Elevation.ValidElementClassifications.Contains(elementClassification))
                {
                    elementClassification = Elevation.DefaultElementClassification;
                }

                if (collected.Classification == elementClassification)
                {
                    var sourceElement = kv.Key.Source;
                    // The classification match alone is not enough; the element's hosting
                    // behaviour must also equal the symbol's.
                    if (sourceElement.GetHostingBehavior() == familySymbolHostingBehavior)
                    {
                        // An element mapped to null is replaced with Guid.Empty as its instance
                        // Guid.
                        var instanceGuid = kv.Value.GetValueOrDefault(Guid.Empty);
                        yield return new ReplacePlacementAction(_document, 
                            familySymbol, 
                            _pinElements, 
                            sourceElement, 
                            instanceGuid, 
                            Elevation.ElevationInstances);
                    }
                }
            }
        }
    }
}
