/*
 * Supplies the work for placing a new elevation interactively, without replacing anything. It
 * requires one template type for a horizontal shape on the selected work plane, using the given
 * hosting, classification and sill height. It yields a single placement action, either match
 * placement or manual placement, depending on the flag.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.PlacementActions;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim;

public sealed class SimpleAsBimUserPlacementElevationWorkProvider(
    ElevationModel elevation,
    UIDocument uiDocument,
    FamilyHostingBehavior familyHostingBehavior,
    ElementClassification elementClassification,
    int sillHeight,
    bool pinElements,
    bool useMatchPlacement) : IElevationWorkProvider
{
    public ElevationModel Elevation { get; } = elevation ?? throw new ArgumentNullException(nameof(elevation));

    private readonly UIDocument _uiDocument = uiDocument ?? throw new ArgumentNullException(nameof(uiDocument));
    private readonly FamilyHostingBehavior _familyHostingBehavior = familyHostingBehavior;
    private readonly ElementClassification _elementClassification = elementClassification;
    private readonly int _sillHeight = sillHeight;
    private readonly bool _pinElements = pinElements;
    private readonly bool _useMatchPlacement = useMatchPlacement;

    /// <summary>
    /// Nothing is replaced, so no symbol becomes deprecated.
    /// </summary>
    public IEnumerable<FamilySymbol> GetDeprecatedSymbols()
    {
        yield break;
    }

    public IEnumerable<ElevationWorkRequirement> GetRequiredFamilyTypes()
    {
        // Shape and work plane are fixed; only the hosting behaviour varies. A null template type
        // yields no requirement.
        var requiredUserTemplateType = ElevationTemplateRequirement.GetRequiredTemplateType(ElevationShape.Horizontal, ElevationWorkPlane.Selected, _familyHostingBehavior);

        if (requiredUserTemplateType.HasValue)
        {
            yield return new ElevationWorkRequirement(_elementClassification, requiredUserTemplateType.Value, _sillHeight);
        }
    }

    public IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol)
    {
        // As this is an iterator, the null check only fires when enumeration starts.
        if (familySymbol == null)
        {
            throw new ArgumentNullException(nameof(familySymbol));
        }

        // Exactly one action is produced; the flag chooses match placement over manual placement.
        if (_useMatchPlacement)
        {
            yield return new MatchPlacementAction(_uiDocument, familySymbol, _pinElements);
        }
        else
        {
            yield return new ManualPlacementAction(_uiDocument, familySymbol, _pinElements);
        }
    }
}
