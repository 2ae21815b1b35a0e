/*
 * Builds the work for replacing every instance of one given element's type with symbols generated
 * from an elevation. The replace element is required by the constructor, so there is no path to
 * normal placement. Requirements come from that element's hosting behaviour, classification and
 * sill height parameter. Placement yields one replace action per instance that matches both the
 * element's type and the symbol's hosting behaviour. Deprecated symbols are those found for the
 * element's id whose LogiKal origin Guid matches the elevation's.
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
    public sealed class ReplaceElevationWorkProvider : IElevationWorkProvider
    {
        private readonly Element _replaceElement;
        private readonly Document _document;
        private readonly bool _pinElements;

        public ReplaceElevationWorkProvider(ElevationModel elevation, 
            Element replaceElement, 
            Document document, 
            bool pinElements)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            _replaceElement = replaceElement ?? throw new ArgumentNullException(nameof(replaceElement));
            _document = document ?? throw new ArgumentNullException(nameof(document));
            _pinElements = pinElements;
        }

        public ElevationModel Elevation { get; }

        public IEnumerable<FamilySymbol> GetDeprecatedSymbols()
        {
            var collector = new FamilySymbolCollector(_document);
            // Only the single replace element's integer id is searched, and symbols lacking a
            // LogiKal origin on either side are skipped.
            foreach (var familySymbol in collector.GetDistinct(new[] { _replaceElement.Id.IntegerValue }))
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
            var hostingBehavior = _replaceElement.GetHostingBehavior();
            var elevationClassification = FenestrationElementCollector.Classify(_replaceElement);
            var controller = new ElementParameterController(_replaceElement);
            // HeightADesign is read in feet and converted to millimetres, so 3 ft becomes 914.4; a
            // missing parameter or one without a value gives 0.
            var sillHeightMillimeters = controller.TryGetParameter(UnlinkedParameterDefinitionType.HeightADesign, out var value) && value.HasValue
                ? UnitConverter.FeetToMillimeter(value.Double)
                : 0d;
            var required = ElevationTemplateRequirement.GetRequiredTemplateType(Elevation.ElevationShape, 
                Elevation.ElevationWorkPlane, 
                hostingBehavior);
            // When no template exists for this shape, work plane and hosting behaviour, the method
            // yields no requirement at all.
            if (required != null)
            {
                yield return new ElevationWorkRequirement(elevationClassification, required.Value, sillHeightMillimeters);
            }
        }

        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol)
        {
            if (familySymbol is null)
            {
                throw new ArgumentNullException(nameof(familySymbol));
            }

            // Instances must share the replace element's type and the symbol's hosting behaviour.
            // A symbol with a different hosting behaviour therefore produces no actions.
            var targetReplaceEntityType = _replaceElement.GetElementType();
            var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();

            var collectedInstances = _document.CollectElements<FamilyInstance>()
                .Where(element =>
                {
                    var elementType = element.GetElementType();
                    var elementHostingBehavior = element.GetHostingBehavior();
                    return 
                        elementType.Id == targetReplaceEntityType.Id && 
                        elementHostingBehavior == familySymbolHostingBehavior; 
                })
                .ToList();

            foreach (var replaceInstance in FenestrationElementCollector.Collect(collectedInstances))
            {
                // Instances without a LogiKal origin get Guid.Empty.
                var instanceGuid = Guid.Empty;
                if (replaceInstance.ElementOrigin is LogiKalElementOrigin origin)
                {
                    instanceGuid = origin.InstanceGuid;
                }

                yield return new ReplacePlacementAction(_document, 
                    familySymbol, 
                    _pinElements, 
                    replaceInstance.Source, 
                    instanceGuid, 
                    Elevation.ElevationInstances); 
            }
        }
    }
}
