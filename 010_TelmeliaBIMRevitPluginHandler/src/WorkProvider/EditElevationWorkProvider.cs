/*
 * Supplies the family types to generate, the symbols made obsolete and the placement actions for
 * editing an elevation, optionally replacing the instances of an existing element's type. Every
 * public method resolves the optional replace id through GetTargetReplaceEntityType. When it
 * yields no type, no symbols are deprecated, one template requirement is produced, and placement
 * is match or manual depending on the flag. When a target type exists, a second requirement is
 * added for the target's own hosting behaviour if it differs from the selected one. The symbol
 * built for the target's behaviour then replaces each matching instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Telmelia.BIM.Revit.PluginHandler.PlacementActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.PluginHandler.WorkProvider
{
    public sealed class EditElevationWorkProvider : IElevationWorkProvider
    {
        /// <summary>
        /// Integer id of the element whose type is to be replaced; null or a non-positive value
        /// means no replacement is requested.
        /// </summary>
        private readonly int? _replaceElementId;
        private readonly ElementClassification _elementClassificationSelected;
        private readonly FamilyHostingBehavior _familyHostingBehaviorSelected;
        private readonly int _sillHeight;
        private readonly UIDocument _uiDocument;
        private readonly bool _pinElements;
        private readonly bool _useMatchPlacement;

        public EditElevationWorkProvider(ElevationModel elevation, 
            int? replaceElementId, 
            ElementClassification elementClassificationSelected, 
            FamilyHostingBehavior familyHostingBehaviorSelected, 
            int sillHeight, UIDocument uiDocument, 
            bool pinElements, 
            bool useMatchPlacement)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            _replaceElementId = replaceElementId;
            _elementClassificationSelected = elementClassificationSelected;
            _familyHostingBehaviorSelected = familyHostingBehaviorSelected;
            _sillHeight = sillHeight;
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
            _pinElements = pinElements;
            _useMatchPlacement = useMatchPlacement;
        }

        public ElevationModel Elevation { get; }

        public IEnumerable<FamilySymbol> GetDeprecatedSymbols()
        {
            if (GetTargetReplaceEntityType() == null)
            {
                yield break;
            }

            if (_replaceElementId is null) {
                throw new Exception("_replaceElementId cannot be null.");
            }
            // GetTargetReplaceEntityType returns a type only for a positive id, so the value
            // unwrapped here is that id.
            var replaceElementId = _replaceElementId.GetValueOrDefault();

            var document = _uiDocument.Document;
            var collector = new FamilySymbolCollector(document);
            // Of the symbols found for this one id, only those whose LogiKal origin Guid equals
            // the elevation's LogiKal origin Guid are yielded; symbols without a LogiKal origin on
            // either side are skipped.
            foreach (var familySymbol in collector.GetDistinct(new[] { replaceElementId }))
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

        /// <summary>
        /// Classification and sill height always come from the user's selection, and only the
        /// template type varies. For example, if the target is wall hosted and the selection is a
        /// different behaviour, two requirements are yielded, one per behaviour; if they are equal,
        /// only the final one is yielded.
        /// </summary>
        public IEnumerable<ElevationWorkRequirement> GetRequiredFamilyTypes()
        {
            var targetReplaceEntityType = GetTargetReplaceEntityType();
            if (targetReplaceEntityType != null)
            {
                var familySymbolHostingBehavior = targetReplaceEntityType.GetHostingBehavior();
                if (familySymbolHostingBehavior != _familyHostingBehaviorSelected)
                {
                    var required = ElevationTemplateRequirement.GetRequiredTemplateType(Elevation.ElevationShape,
                        Elevation.ElevationWorkPlane,
                        familySymbolHostingBehavior);
                    if (required != null)
                    {
                        yield return new ElevationWorkRequirement(_elementClassificationSelected, required.Value, _sillHeight);
                    }
                }
            }

            var requiredTemplateType = ElevationTemplateRequirement.GetRequiredTemplateType(Elevation.ElevationShape,
                Elevation.ElevationWorkPlane,
                _familyHostingBehaviorSelected);
            // Falls back to WindowWall when no template matches, so this method always yields at
            // least one requirement.
            yield return new ElevationWorkRequirement(_elementClassificationSelected, requiredTemplateType ?? TemplateType.WindowWall, _sillHeight);
        }

        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol)
        {
            if (familySymbol is null)
                throw new ArgumentNullException(nameof(familySymbol));

            var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();

            // Get Element type to replace
            var targetReplaceEntityType = GetTargetReplaceEntityType();
            // A symbol whose hosting behaviour differs from the target's is placed normally
            // even when a target exists. Only the symbol built for the target's behaviour replaces
            // instances.
            if (targetReplaceEntityType is null || familySymbolHostingBehavior != targetReplaceEntityType.GetHostingBehavior())
            {
                // No replacement. Just do normal placement.
                if (_useMatchPlacement)
                {
                    yield return new MatchPlacementAction(_uiDocument, familySymbol, _pinElements);
                }
                else
                {
                    yield return new ManualPlacementAction(_uiDocument, familySymbol, _pinElements);
                }

                yield break;
            }

            // Keeps every family instance in the document that has the target's type id and the
            // same hosting behaviour as the symbol. ToList runs the query once before the replace
            // actions are yielded.
            var elements = _uiDocument.Document.CollectElements<FamilyInstance>()
                .Where(element =>
                {
                    var elementType = element.GetElementType();
                    var elementHostingBehavior = element.GetHostingBehavior();
                    return 
                        elementType.Id == targetReplaceEntityType.Id && 
                        elementHostingBehavior == familySymbolHostingBehavior; 
                })
                .ToList();

            var fenestrationElements = FenestrationElementCollector.Collect(elements);
            foreach (var replaceInstance in fenestrationElements)
            {
                // Instances without a LogiKal origin are passed to the replace action with
                // Guid.Empty.
                var instanceGuid = Guid.Empty;
                if (replaceInstance.ElementOrigin is LogiKalElementOrigin origin)
                {
                    instanceGuid = origin.InstanceGuid;
                }

                yield return new ReplacePlacementAction(_uiDocument.Document, 
                    familySymbol, 
                    _pinElements, 
                    replaceInstance.Source, 
                    instanceGuid, 
                    Elevation.ElevationInstances);
            }
        }

        /// <summary>
        /// Returns null when the id is missing or non-positive, when no element has that id, or
        /// when the element is classified as None; otherwise returns the element's type.
        /// </summary>
        private ElementType GetTargetReplaceEntityType()
        {
            if (!_replaceElementId.HasValue)
            {
                return null;
            }

            if (_replaceElementId.Value <= 0)
            {
                return null;
            }

            var document = _uiDocument.Document;

            var element = document.GetElement(new ElementId(_replaceElementId.Value));
            if (element == null)
            {
                return null;
            }

            var elevationClassification = FenestrationElementCollector.Classify(element);
            if (elevationClassification == ElementClassification.None)
            {
                return null;
            }

            return element.GetElementType();
        }
    }
}
