/*
 * Supplies the work for editing an elevation in a Revit document: which existing fenestration
 * types become deprecated, which template types must be generated, and how a generated family
 * symbol is placed. Every decision depends on the optional replace element id, which
 * GetTargetReplaceEntityType resolves to the element type of a classified element, or to null.
 * When that type exists and its hosting behavior equals the new symbol's, existing instances of it
 * are swapped in place. Otherwise new instances are placed by match or manual placement.
 * GetRequirements and GetPlacementActions compare the same two hosting behaviors, so their
 * branches follow the same split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.FamilyGeneration.EqualityComparer;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.Template;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.Placement;

namespace Telmelia.BIM.Revit.PluginHandler.WorkProvider
{
    public sealed class EditElevationWorkProvider : IElevationWorkProvider
    {
        /// <summary>
        /// Raw id of the element chosen for replacement; null means no replacement, and an id that
        /// does not resolve to a classified element is treated the same way by
        /// GetTargetReplaceEntityType.
        /// </summary>
        private readonly long? _replaceElementId;
        private readonly ElementClassification _elementClassificationSelected;
        private readonly FamilyHostingBehavior _familyHostingBehaviorSelected;
        private readonly int _sillHeight;
        private readonly UIDocument _uiDocument;
        private readonly bool _pinElements;
        private readonly bool _transferParameters;
        private readonly bool _useMatchPlacement;

        public EditElevationWorkProvider(ElevationModel elevation,
            ElevationWorkSettings elevationWorkSettings,
            long? replaceElementId,
            ElementClassification elementClassificationSelected,
            FamilyHostingBehavior familyHostingBehaviorSelected,
            int sillHeight,
            UIDocument uiDocument,
            bool pinElements,
            bool transferParameters,
            bool useMatchPlacement)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            ElevationWorkSettings = elevationWorkSettings ?? throw new ArgumentException(nameof(elevationWorkSettings));
            _replaceElementId = replaceElementId;
            _elementClassificationSelected = elementClassificationSelected;
            _familyHostingBehaviorSelected = familyHostingBehaviorSelected;
            _sillHeight = sillHeight;
            _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
            _pinElements = pinElements;
            _transferParameters = transferParameters;
            _useMatchPlacement = useMatchPlacement;
        }

        public ElevationModel Elevation { get; }

        public ElevationWorkSettings ElevationWorkSettings { get; }

        /// <summary>
        /// Being an iterator, none of these checks run until enumeration. Only fenestration
        /// elements from the replace element's distinct family symbols whose LogiKal origin Guid
        /// equals the elevation's own are yielded; non-LogiKal origins on either side are skipped.
        /// </summary>
        public IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements()
        {
            if (GetTargetReplaceEntityType() is null)
                yield break;

            if (!_replaceElementId.HasValue)
                throw new Exception($"{nameof(_replaceElementId)} cannot be null.");

            var replaceId = _replaceElementId.Value;
            var familySymbolCollector = new FamilySymbolCollector(_uiDocument.Document);
            var distinctFamilySymbols =
                familySymbolCollector.GetDistinct(new[] { replaceId });

            foreach (var item in distinctFamilySymbols)
            {
                if (!FenestrationElementCollector.TryCollect<FamilySymbol>(item, out var fenestrationElement))
                    continue;

                if (fenestrationElement.ElementOrigin is not LogiKalElementOrigin logiKalOrigin)
                    continue;

                if (Elevation.ElementOrigin is not LogiKalElementOrigin elevationOrigin)
                    continue;

                // Matching the Guid restricts deprecation to types generated from this same
                // elevation.
                if (logiKalOrigin.Guid != elevationOrigin.Guid)
                    continue;

                yield return fenestrationElement;
            }
        }

        /// <summary>
        /// Yields one or two requirements. For example, if the replaced type is hosted differently
        /// from the selected hosting and the settings map its hosting to a template, that template
        /// comes first; the selected hosting's requirement always follows.
        /// </summary>
        public IEnumerable<ElevationWorkRequirement> GetRequirements()
        {
            var replaceEntityType = GetTargetReplaceEntityType();

            if (replaceEntityType is not null)
            {
                var replaceHostingBehavior = replaceEntityType.GetHostingBehavior();

                // With equal hosting behaviors the final requirement already asks for the same
                // template, so no extra one is yielded.
                if (replaceHostingBehavior != _familyHostingBehaviorSelected)
                {
                    var requiredTemplateType = ElevationWorkSettings.GetRequiredTemplateType(replaceHostingBehavior);

                    if (requiredTemplateType.HasValue)
                        yield return new ElevationWorkRequirement(_elementClassificationSelected,
                            requiredTemplateType.Value,
                            _sillHeight);
                }
            }

            // Settings may have no template for the selected hosting; TemplateMetric is the
            // fallback so this requirement is never dropped.
            var familyTypeTemplateType =
                ElevationWorkSettings.GetRequiredTemplateType(_familyHostingBehaviorSelected) ??
                TemplateType.TemplateMetric;

            yield return new ElevationWorkRequirement(_elementClassificationSelected,
                familyTypeTemplateType,
                _sillHeight);
        }

        /// <summary>
        /// Arguments are checked only once enumeration starts, because this is an iterator. The
        /// new-placement path yields exactly one action; the replace path yields one action per
        /// matching existing instance.
        /// </summary>
        public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol,
            WorkUnitMessenger workUnitMessenger)
        {
            if (familySymbol is null)
                throw new ArgumentNullException(nameof(familySymbol));

            if (workUnitMessenger is null)
                throw new ArgumentNullException(nameof(workUnitMessenger));

            var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();
            var targetReplaceEntityType = GetTargetReplaceEntityType();

            // With no replace target, or a symbol whose hosting differs from the replaced type, new
            // instances are placed instead of replacing existing ones.
            if (targetReplaceEntityType is null || familySymbolHostingBehavior != targetReplaceEntityType.GetHostingBehavior())
            {
                // Match and manual placement take the same options; the flag only picks which
                // action is yielded.
                if (_useMatchPlacement)
                    yield return new MatchPlacementAction(_uiDocument, familySymbol,
                        _pinElements,
                        _transferParameters,
                        workUnitMessenger);

                else
                    yield return new ManualPlacementAction(_uiDocument,
                        familySymbol,
                        _pinElements,
                        _transferParameters,
                        workUnitMessenger);

                yield break;
            }

            // Only instances of the replaced type whose hosting equals the symbol's are collected,
            // so zero matches yield no actions at all.
            var elementIdComparer = new ElementIdEqualityComparer();
            var currentElements = _uiDocument
                .Document
                .CollectElements<FamilyInstance>()
                .Where(element => elementIdComparer.Equals(element.GetElementType().Id, targetReplaceEntityType.Id) &&
                                  element.GetHostingBehavior() == familySymbolHostingBehavior)
                .ToList();

            var currentFenestrationElements =
                FenestrationElementCollector.Collect(currentElements);

            foreach (var currentFenestrationElement in currentFenestrationElements)
            {
                // Instances without a LogiKal origin get Guid.Empty for the lookup.
                var elevationInstanceGuid = (currentFenestrationElement.ElementOrigin as LogiKalElementOrigin)?.InstanceGuid ??
                                            Guid.Empty;

                // If no elevation instance has the Guid, ElevationInstance.Empty is passed, so the
                // element is still replaced.
                var elevationInstance =
                    Elevation.ElevationInstances.FirstOrDefault(item => item.InstanceGuid == elevationInstanceGuid) ??
                        ElevationInstance.Empty;

                yield return new ReplacePlacementAction(_uiDocument.Document,
                    familySymbol,
                    _pinElements,
                    _transferParameters,
                    currentFenestrationElement.Source,
                    elevationInstance,
                    workUnitMessenger);
            }
        }

        /// <summary>
        /// Returns null at the first failing step: no id, an invalid id, no element in the
        /// document, or an Undefined classification; otherwise the element's type.
        /// </summary>
        private ElementType GetTargetReplaceEntityType()
        {
            if (!_replaceElementId.HasValue)
                return null;

            var replaceElementId = _replaceElementId.Value.AsElementId();
            if (replaceElementId == ElementId.InvalidElementId)
                return null;

            var replaceEntity = _uiDocument.Document.GetElement(replaceElementId);
            if (replaceEntity is null)
                return null;

            var replaceEntityClassification = FenestrationElementCollector.Classify(replaceEntity);
            if (replaceEntityClassification == ElementClassification.Undefined)
                return null;

            return replaceEntity.GetElementType();
        }
    }
}
