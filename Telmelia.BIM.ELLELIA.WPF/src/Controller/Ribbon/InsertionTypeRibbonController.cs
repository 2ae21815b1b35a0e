/*
 * Drives a ribbon gallery that assigns a sash type to the selected insertion surfaces.
 * OnRecreateControlContent builds a window group and a door group of items, each with a generated
 * image and a caption that depends on the symbol view. On every update, OnUpdateControlContent
 * shows only the items the current suite uses and enables those whose frame sections fit every
 * selected insertion. It also preselects the sash type the selection shares. Choosing an item runs
 * ChangeSashTypeConstructionCommand on the selected insertions and then resets the selection to
 * the fenestration elements touching the affected data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

/// <summary>
///     Ribbon gallery for insertion types.
/// </summary>
public sealed class InsertionTypeRibbonController : RibbonController<RibbonGallery<SashType>>
{
    // The captions below are translated texts without ids.
    private static string Tx(string text) => GlobalTranslation.Instance.Tx(text);

    #region Static and Constant Fields

    // Possible sash types (by type)
    private static readonly IReadOnlyList<SashType> _windowSashTypes = new[] { SashType.None, SashType.Fixed, SashType.FixedInside, SashType.FixedOutside, SashType.TiltTurnLeft, SashType.TiltTurnRight, SashType.TiltBeforeTurnLeft, SashType.TiltBeforeTurnRight, SashType.TurnLeftOutside, SashType.TurnRightOutside, SashType.Panel, SashType.Tilt, SashType.TiltLeft, SashType.TiltRight, SashType.TurnLeft, SashType.TurnRight };
    /// <summary>
    /// Besides filling the door group, membership in this list makes CreateTypeRibbonGalleryItem
    /// render a narrower image. Both lists start with None, so each group has a None item.
    /// </summary>
    private static readonly IReadOnlyList<SashType> _doorSashTypes = new[] { SashType.None, SashType.Oneleaved, SashType.OneleavedInsideLeft, SashType.OneleavedInsideRight, SashType.OneleavedOutsideLeft, SashType.OneleavedOutsideRight, SashType.Style, SashType.Leaf, SashType.Valve };

    #endregion
    #region Constructors
    public InsertionTypeRibbonController(RibbonControllerContent content, RibbonGallery<SashType> control) : base(content, control) { }

    #endregion
    #region RibbonController Members

    /// <inheritdoc />
    protected override void OnUpdateControlContent()
    {
        // The suite's Item supplies UsedSashTypes for visibility and is also what
        // IsSashTypePossible queries for sections.
        DataAccessorContainerItem<Suite> currentSuite = Content.Construction.ElevationGridPayload.SystemContainer.Suite;
        // Only Surface data of the selection is kept. With an empty selection the All check below
        // is true over nothing, and IsSashTypePossible returns false, so every visible item ends
        // up disabled.
        List<Surface> selectedInsertions = Content.StatusHandler.Get(StatusType.SelectedFenestrationElements).GetAffectedData<Surface>();

        // Determine current sash type. This kind of reverse logic is performed as some insertions have false positive values for "SashType"
        // and will return "Fixed" even if the edge has movable sections.
        SashType currentSashType = SashType.None;

        // The current type is read only if every selected insertion has at least one edge whose
        // section is not a double casement; otherwise it stays None. The cast to SashType? lets ??
        // fall back to None whenever UniqueOrDefault yields null.
        if (selectedInsertions.All(insertion => insertion.Edges.Any(edge => edge.GetSection().Section.DoubleCasement == CasementType.No)))
            currentSashType = selectedInsertions.Select(insertion => (SashType?)insertion.GetSashType()).UniqueOrDefault() ?? SashType.None;

        // Reset items
        foreach (RibbonGalleryGroup<SashType> group in Control.Groups)
        {
            // Visibility and enabled state are recomputed for every item on each update, so stale
            // states from an earlier selection or suite do not survive.
            foreach (RibbonGalleryItem<SashType> item in group.Items)
            {
                SashType type = item.Data;
                // An item is shown only if its catalogue key is in UsedSashTypes and the
                // collection stored under that key contains this exact SashType.
                DatabaseSashType databaseSashType = type.AsDataBaseType();

                // Check if type even exists for current suite and instance types.
                bool exists = currentSuite.Item.UsedSashTypes.TryGetValue(databaseSashType, out IReadOnlyCollection<SashType>? existing) && existing.Contains(type);

                item.IsVisible.Value = exists;
                // Hidden items are never enabled. A visible item is enabled only when its
                // catalogue sash type fits all selected insertions.
                item.IsEnabled.Value = exists && IsSashTypePossible(currentSuite.Item, selectedInsertions, databaseSashType);
            }

            // A group disappears when none of its items is visible, for example the door group for
            // a suite that uses no door sash types.
            group.IsVisible.Value = group.Items.Any(ribbonGalleryItem => ribbonGalleryItem.IsVisible.Value);
        }

        // Determine item to select
        Control.SelectedItem = Control.Items.FirstOrDefault(item => item.Data == currentSashType);
    }

    /// <inheritdoc />
    protected override void OnRegisterControlEvents() { Control.OnSelectedItemChanged += OnSelectedItemChanged; }

    /// <inheritdoc />
    protected override void OnUnregisterControlEvents() { Control.OnSelectedItemChanged -= OnSelectedItemChanged; }

    /// <summary>
    /// Reacts to a newly chosen gallery item by changing the sash type of the selected insertions.
    /// </summary>
    private void OnSelectedItemChanged(object? sender, ObjectInterchangedArguments<RibbonGalleryItem<SashType>> e)
    {
        // A cleared selection has no replacing item and changes nothing.
        if (e.ReplacingObject == null)
            return;

        RibbonGalleryItem<SashType> sashTypeItem = e.ReplacingObject;
        // The selection is read once as grid elements so that surfaces and edges can be split from
        // the same list.
        List<IReadableGridElement> selectedElements = Content.StatusHandler.Get(StatusType.SelectedFenestrationElements).GetAffectedData<IReadableGridElement>();
        List<Surface> selectedInsertions = selectedElements.OfType<Surface>().ToList();
        List<Edge> selectedSolidEdges = selectedElements.OfType<Edge>().ToList();

        // Stops when no insertion would change. This also holds for a selection without surfaces,
        // because All over an empty list is true, so a selection of edges only returns here.
        if (selectedInsertions.All(insertion => insertion.GetSashType() == sashTypeItem.Data))
            return;

        // Save affected data so we can later update the symbols
        List<IReadableGridElement> affectedElements = new();
        // These elements are gathered before the command runs, because they are used afterwards to
        // pick the fenestration elements to reselect.
        affectedElements.AddRange(selectedInsertions);

        // Selected edges that are glazing edges of the selected insertions are removed with
        // Except, and only the rest is kept. Example: one insertion with four glazing edges
        // selected together with a non-glazing edge adds only that one edge.
        if (selectedSolidEdges.Count > 0)
        {
            // Find edge insertions (which hold the SashType).
            List<Edge> edgeInsertions = selectedInsertions.SelectMany(insertion => insertion.Edges)
                .Where(edge => edge.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.Glazing)).ToList();

            // Add residual elements.
            affectedElements.AddRange(selectedSolidEdges.Except(edgeInsertions));
        }

        // Perform sash type change command
        ChangeSashTypeConstructionCommand command = new(Content.Construction, sashTypeItem.Data, selectedInsertions);
        // The command runs through CallOnEvaluateConstruction with a translated caption for the
        // change.
        CallOnEvaluateConstruction(command, new TranslatedText(() => Tx("Einsatztyp geändert")));

        // Find all fenestration elements that touch the insertion and add them to active.
        List<FenestrationElement> fenestrationElements = Content.ElevationBridge.FenestrationElements.Where(element =>
            element.Origin.AffectedData.Intersect(affectedElements).Any()).ToList();
        // Replaces the selection with every fenestration element whose origin data shares at least
        // one element with the affected list.
        Content.StatusHandler.Set(fenestrationElements, StatusType.SelectedFenestrationElements);
    }

    /// <inheritdoc />
    protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
    {
        // Items follow the order of the static list. ToList builds every item and its image once,
        // at recreation time.
        RibbonGalleryGroup<SashType> windowGroup = new(new TranslatedText(() => Tx("Fenster")), CreateTypeRibbonGalleryItems(_windowSashTypes, recreationData).ToList());
        RibbonGalleryGroup<SashType> doorGroup = new(new TranslatedText(() => Tx("Türen")), CreateTypeRibbonGalleryItems(_doorSashTypes, recreationData).ToList());
        // The window group is passed first, so it comes before the door group.
        Control.Setup([windowGroup, doorGroup]);
    }

    /// <summary>
    ///     <inheritdoc cref="OnRecreateControlContent" /> <br />
    ///     <br /> Creates ribbon items from given sash types.
    /// </summary>
    /// <param name="sashTypes"> Sash types for ribbon items. </param>
    private static IEnumerable<RibbonGalleryItem<SashType>> CreateTypeRibbonGalleryItems(IReadOnlyList<SashType> sashTypes, RibbonRecreationData recreationData)
    {
        // Lazy projection. Both callers materialise it with ToList.
        return sashTypes.Select(sashType => CreateTypeRibbonGalleryItem(sashType, recreationData));
    }

    /// <inheritdoc cref="CreateTypeRibbonGalleryItems" />
    private static RibbonGalleryItem<SashType> CreateTypeRibbonGalleryItem(SashType sashType, RibbonRecreationData recreationData)
    {
        // The literal is passed to Tx inside the lambda, so the tooltip text is looked up when the
        // TranslatedText is evaluated.
        const string tooltipDescription = "Weist diesen Einsatztyp durch die Auswahl zu.";
        // The symbol view decides whether handed types get hand wording or DIN wording.
        TranslatedText header = GetHeaderForType(sashType, recreationData.SymbolView);
        // Door images are 86 wide and window images 128 wide, all 128 high.
        SashImageGenerator generator = new()
        {
            ImageWidth = _doorSashTypes.Contains(sashType) ? 86 : 128,
            ImageHeight = 128,
        };
        // The image shows this single sash type, drawn with the section perspective and symbol
        // view of the recreation data.
        BitmapSource source = generator.CreateImageFromSashTypes([sashType], recreationData.SectionPerspective, recreationData.SymbolView);

        // The header serves both as the item caption and as the tooltip title. The second caption
        // is left nulled.
        return new RibbonGalleryItem<SashType>(header, TranslatedText.Nulled, new TooltipViewModel(header, new TranslatedText(() => Tx(tooltipDescription))), sashType, source);
    }

    /// <summary>
    /// For every insertion and each of its edges, asks the suite for Frame sections matching the
    /// edge alignment, the sash types of both sides and both fillings. It then collects the profile
    /// ids on the insertion's side. An edge with no Frame sections, or an insertion whose edges
    /// share no profile id, makes the whole check false.
    /// </summary>
    private static bool IsSashTypePossible(Suite suite, IReadOnlyList<Surface> insertions, DatabaseSashType sashType)
    {
        // With nothing selected, no sash type counts as possible.
        if (insertions.Count == 0)
            return false;

        // Check if the insertions sectionInstances are possible.
        foreach (Surface insertion in insertions)
        {
            // Holds one profile-id set per edge. Example: edges yielding {1,2}, {2,3} and {2}
            // intersect to {2}, so the insertion passes; {1} and {3} intersect to nothing, so it
            // fails.
            List<HashSet<int>> possibleProfilesAmount = new();

            // Get first one and determine current combined instance types. Always care for double casements and the adjoining edge.
            foreach (Edge edge in insertion.Edges)
            {
                SectionGridPayload payload = edge.GetPayload<SectionGridPayload>();
                // The insertion's side on this edge, 1 or 2. The other side is 3 - insertionSide,
                // so side 1 pairs with side 2.
                int insertionSide = edge.GetSurfaceSideNumber(insertion);
                // The surface across the edge, which can be null.
                Surface? adjoiningInsertion = insertionSide == 1 ? edge.SurfaceSide2 : edge.SurfaceSide1;

                // If the neighbour is also selected, it will get the candidate type too, so the
                // candidate is assumed for both sides. Otherwise the neighbour keeps the sash type
                // its side of the section instance already has.
                DatabaseSashType usedSashType = adjoiningInsertion is not null && insertions.Contains(adjoiningInsertion) ? sashType : payload.SectionInstance.InstanceSide(3 - insertionSide).Sashtype;

                // Get all possible sections based on existing alignment type and sash type.
                if (!suite.GetSections(
                        AlignmentUtils.GetAlignment(edge),
                        insertionSide == 1 ? sashType : usedSashType,
                        insertionSide == 2 ? sashType : usedSashType,
                        payload.SectionInstance.Side1.Filling,
                        payload.SectionInstance.Side2.Filling
                    ).TryGetValue(TypeOfProfile.Frame, out List<SectionInstance>? possibleSections))
                    return false;

                // Only the profile on the insertion's own side is compared. The other side's
                // profile does not take part in the intersection.
                HashSet<int> possibleProfiles = possibleSections.Select(sectionInstance => sectionInstance.InstanceSide(insertionSide).Profile).ToHashSet();
                possibleProfilesAmount.Add(possibleProfiles);
            }

            // Now intersect to see if there are possible sections for current insertion.
            if (possibleProfilesAmount.IntersectMany().Count == 0)
                return false;
        }

        // Reached only when every insertion had Frame sections on every edge and a shared profile
        // id.
        return true;
    }

    /// <summary>
    /// Builds the caption for a sash type. For inside-opening handed types, Right pairs with DIN L
    /// and Left with DIN R in the DIN wording. TurnLeftOutside and OneleavedOutsideLeft pair with
    /// DIN L instead.
    /// </summary>
    private static TranslatedText GetHeaderForType(SashType sashType, SymbolView symbolView)
    {
        // Only these three symbol views use hand wording. Every other view uses DIN wording.
        bool english = symbolView is SymbolView.English or SymbolView.EnglishFilling or SymbolView.EnglishSimple;

        // Every value in both static lists has a case here, so building the gallery from them does
        // not reach the throwing default arm.
        return sashType switch
        {
            SashType.None => new TranslatedText(() => Tx("Unbekannt")),
            // Listed types the catalogue has no code for (never offered, see OnUpdateControlContent).
            SashType.Fixed or SashType.Tilt or SashType.Oneleaved or SashType.Leaf => new TranslatedText(() => Tx("Unbekannt")),
            SashType.Panel => new TranslatedText(() => Tx("Festflügel")),
            SashType.FixedOutside => new TranslatedText(() => Tx("Festverglasung von außen")),
            SashType.FixedInside => new TranslatedText(() => Tx("Festverglasung von innen")),
            SashType.TiltTurnRight => english ? new TranslatedText(() => Tx("Drehkipp, Rechtsbändig")) : new TranslatedText(() => Tx("Drehkipp, DIN L")),
            SashType.TiltTurnLeft => english ? new TranslatedText(() => Tx("Drehkipp, Linksbändig")) : new TranslatedText(() => Tx("Drehkipp, DIN R")),
            SashType.TiltBeforeTurnRight => english ? new TranslatedText(() => Tx("Kipp-vor-Dreh, Rechtsbändig")) : new TranslatedText(() => Tx("Kipp-vor-Dreh, DIN L")),
            SashType.TiltBeforeTurnLeft => english ? new TranslatedText(() => Tx("Kipp-vor-Dreh, Linksbändig")) : new TranslatedText(() => Tx("Kipp-vor-Dreh, DIN R")),
            SashType.TurnRight => english ? new TranslatedText(() => Tx("Dreh, Rechtsbändig")) : new TranslatedText(() => Tx("Dreh, DIN L")),
            SashType.TurnLeft => english ? new TranslatedText(() => Tx("Dreh, Linksbändig")) : new TranslatedText(() => Tx("Dreh, DIN R")),
            SashType.TurnLeftOutside => english ? new TranslatedText(() => Tx("Dreh außen, Linksbändig")) : new TranslatedText(() => Tx("Dreh außen, DIN L")),
            SashType.TurnRightOutside => english ? new TranslatedText(() => Tx("Dreh außen, Rechtsbändig")) : new TranslatedText(() => Tx("Dreh außen, DIN R")),
            SashType.OneleavedInsideRight => english ? new TranslatedText(() => Tx("Tür 1 flg. innen, Rechtsbändig")) : new TranslatedText(() => Tx("Tür 1 flg. innen, DIN L")),
            SashType.OneleavedInsideLeft => english ? new TranslatedText(() => Tx("Tür 1 flg. innen, Linksbändig")) : new TranslatedText(() => Tx("Tür 1 flg. innen, DIN R")),
            SashType.OneleavedOutsideLeft => english ? new TranslatedText(() => Tx("Tür 1 flg. außen, Linksbändig")) : new TranslatedText(() => Tx("Tür 1 flg. außen, DIN L")),
            SashType.OneleavedOutsideRight => english ? new TranslatedText(() => Tx("Tür 1 flg. außen, Rechtsbändig")) : new TranslatedText(() => Tx("Tür 1 flg. außen, DIN R")),
            SashType.Style => new TranslatedText(() => Tx("Panelfeld")),
            SashType.TiltRight => english ? new TranslatedText(() => Tx("Kipp, Rechtsbändig")) : new TranslatedText(() => Tx("Kipp, DIN L")),
            SashType.TiltLeft => english ? new TranslatedText(() => Tx("Kipp, Linksbändig")) : new TranslatedText(() => Tx("Kipp, DIN R")),
            SashType.Valve => new TranslatedText(() => Tx("Klapp")),
            _ => throw new ArgumentOutOfRangeException(nameof(sashType), sashType, null),
        };
    }

    #endregion
}
