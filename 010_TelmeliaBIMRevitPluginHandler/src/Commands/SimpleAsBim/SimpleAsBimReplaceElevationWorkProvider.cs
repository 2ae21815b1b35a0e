/*
 * Supplies the work for replacing an element with a new elevation. The replaced element drives all
 * three outputs: its family symbols of SimpleAsBim origin become deprecated, and its hosting,
 * classification and sill height define the required template type. Placement actions swap every
 * family instance that shares the replaced element's type and matches the new symbol's hosting
 * behaviour. The methods are lazy iterators, so their work, and the argument check in
 * GetPlacementActions, only run when a result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.PluginHandler.PlacementActions;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim;

public sealed class SimpleAsBimReplaceElevationWorkProvider(
    ElevationModel elevation,
    Element replaceElement,
    Document document,
    bool pinElements) : IElevationWorkProvider
{
    public ElevationModel Elevation { get; } = elevation ?? throw new ArgumentNullException(nameof(elevation));

    /// <summary>
    /// The element whose type identifies what gets replaced.
    /// </summary>
    private readonly Element _replaceElement = replaceElement ?? throw new ArgumentNullException(nameof(replaceElement));
    private readonly Document _document = document ?? throw new ArgumentNullException(nameof(document));

    public IEnumerable<FamilySymbol> GetDeprecatedSymbols()
    {
        var collector = new FamilySymbolCollector(_document);

        // Distinct family symbols related to the replaced element's id.
        var allFamilySymbols = collector.GetDistinct([_replaceElement.Id.IntegerValue]);
        
        foreach (var familySymbol in allFamilySymbols)
        {
            // A symbol is deprecated only if it is a collectable fenestration element of
            // SimpleAsBim origin; any other symbol is skipped.
            var isSimpleAsBimFamily = FenestrationElementCollector.TryCollect(familySymbol, out var simpleAsBimFamily) && simpleAsBimFamily.ElementOrigin is Core.ElevationModels.Origin.SimpleAsBimElementOrigin;

            if (isSimpleAsBimFamily)
            {
                yield return familySymbol;
            }
        }
    }

    public IEnumerable<ElevationWorkRequirement> GetRequiredFamilyTypes()
    {
        var familyHostingBehavior = _replaceElement.GetHostingBehavior();
        var classification = FenestrationElementCollector.Classify(_replaceElement);
        var parameterController = new ElementParameterController(_replaceElement);

        // Sill height is read from the replaced element's stock height parameter and converted
        // from feet to millimetres. It falls back to 0 when the parameter is missing or has no
        // value.
        var sillHeight = parameterController.TryGetParameter(UnlinkedParameterDefinitionType.TELMELIA_Item_StockHeight, out var sillHeightParameter) && sillHeightParameter.HasValue
            ? sillHeightParameter.Double.FeetToMillimeter()
            : 0;

        // When no template type fits the shape, work plane and hosting combination, nothing is
        // yielded and no family type is required.
        var requiredUserTemplateType = ElevationTemplateRequirement.GetRequiredTemplateType(Elevation.ElevationShape, Elevation.ElevationWorkPlane, familyHostingBehavior);

        if (requiredUserTemplateType.HasValue)
        {
            yield return new ElevationWorkRequirement(classification, requiredUserTemplateType.Value, sillHeight);
        }
    }

    public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol)
    {
        if (familySymbol == null)
        {
            throw new ArgumentNullException(nameof(familySymbol));
        }

        var targetReplaceEntityType = _replaceElement.GetElementType();
        var familySymbolHostingBehavior = familySymbol.GetHostingBehavior();

        // Matching is by type, not by the picked element alone, so every instance of that type is
        // replaced. Instances whose hosting differs from the new symbol are excluded.
        var candidates = _document.CollectElements<FamilyInstance>()
            .Where(element => element.GetElementType().Id == targetReplaceEntityType.Id &&
                              element.GetHostingBehavior() == familySymbolHostingBehavior)
            .ToList();

        // Only candidates recognised as fenestration elements get a placement action.
        var collectedElements = FenestrationElementCollector.Collect(candidates);

        foreach (var familyInstance in collectedElements)
        {
            // One replace action per instance, each carrying the pin flag and the elevation's
            // instances.
            yield return new ReplacePlacementAction(_document, familySymbol, pinElements, familyInstance.Source, Guid.Empty, Elevation.ElevationInstances);
        }
    }
}
