/*
 * Fills a ribbon combo box with bottom-profile choices for the door insertions in the in-depth
 * selection, and applies the user's choice to the construction. OnRecreateControlContent stores
 * the section perspective and then rebuilds the items through OnUpdateControlContent. That method
 * intersects the profile combinations possible for every selected insertion, keeps one
 * representative section per combination and adds one rabbet choice taken from the bottom edges.
 * GenerateProfileSelectionItems turns these into labeled items with tooltips, using
 * TryCreateProfileItemText and GetTransformedBlock. When the combo selection changes,
 * OnSelectedItemChanged runs a profile-combination command on the bottom edges and then re-selects
 * the matching fenestration elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class BottomProfileRibbonController : RibbonController<RibbonCombo<ProfileSelectionItem<ProfileCombination>>>
{
    /// <summary>
    /// Set only in OnRecreateControlContent and read by GetTransformedBlock to decide the first
    /// mirroring; until a recreation happens it holds the enum's default value.
    /// </summary>
    private SectionPerspective _sectionPerspective;

    public BottomProfileRibbonController(RibbonControllerContent content, RibbonCombo<ProfileSelectionItem<ProfileCombination>> control) : base(content, control) { }

    protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
    {
        _sectionPerspective = recreationData.SectionPerspective;
        // The perspective is stored before the update, so tooltip blocks built during the update
        // already use the new orientation.
        OnUpdateControlContent();
    }

    protected override void OnUpdateControlContent()
    {
        var currentInsertions = Content.StatusHandler.Get(StatusType.InDepthSelection).GetAffectedData<Surface>();
        var selectedInsertions = currentInsertions.ToList();
        // An empty selection leaves the current items untouched rather than clearing them.
        if (selectedInsertions.Count == 0)
        {
            return;
        }

        var bottomEdges = selectedInsertions.SelectMany(insertion => insertion.BottomEdges()).ToList();

        // An edge passes if either of its sides has an existing sash type; a single edge with
        // neither side existing leads to the cleared list below.
        var bottomEdgesAllExistingSides = bottomEdges.All(edge => edge.GetSashTypeSide1() == SashType.Exist || edge.GetSashTypeSide2() == SashType.Exist);
        var insertionDataAreAllDoors = selectedInsertions.All(insertion => insertion.GetSashType().IsDoor());
        // Unless every insertion is a door and every bottom edge passes, the combo is cleared and
        // left with no selected item.
        if (!(insertionDataAreAllDoors && bottomEdgesAllExistingSides))
        {
            SectionItemHelper.SetComboProfileSelectionItems<ProfileCombination>(Control, new List<ProfileSelectionItem<ProfileCombination>>(), null);
            return;
        }

        var suite = Content.Construction.ElevationGridPayload.SystemContainer.Suite;
        var listOfEdgesAsNextResult = selectedInsertions.Select(insertion => insertion.PossibleBottomProfiles(suite.Item, insertion.GetSashType())).ToList();
        // Each dictionary has unique keys, so a combination's group count equals the number of
        // insertions offering it; keeping groups whose count matches the selection count leaves
        // combinations available to every insertion. Example: two insertions offering {A, B} and
        // {B, C} leave only B.
        var commonCombinations = listOfEdgesAsNextResult.SelectMany(dictionary => dictionary.Keys).GroupBy(item => item).Where(combination => combination.Count() == selectedInsertions.Count).Select(group => group.Key).ToList();
        var bestSections = new Dictionary<ProfileCombination, SectionInstance>();
        foreach (var combination in commonCombinations)
        {
            foreach (var possibleProfiles in listOfEdgesAsNextResult)
            {
                if (!possibleProfiles.TryGetValue(combination, out var sections))
                {
                    continue;
                }

                // Favorite is counted as a bit set, and the section with the most set bits wins; a
                // Favorite of 5 (binary 101) counts 2. The null checks below cover the case where
                // MaxBy yields no section.
                var sectionWithMostFavorites = sections.MaxBy(section => MathUtils.CountBits((int)section.Section.Favorite));
                // Across insertions, a later section replaces the stored one only with strictly
                // more favorite bits, so ties keep the section from the earlier insertion.
                if (bestSections.TryGetValue(combination, out var currentBest))
                {
                    if (sectionWithMostFavorites != null && MathUtils.CountBits((int)sectionWithMostFavorites.Section.Favorite) > MathUtils.CountBits((int)currentBest.Section.Favorite))
                    {
                        bestSections[combination] = sectionWithMostFavorites;
                    }
                }
                else if (sectionWithMostFavorites != null)
                {
                    bestSections.Add(combination, sectionWithMostFavorites);
                }
            }
        }

        // Rabbet sections from all bottom edges are the candidates for the single rabbet choice
        // added below.
        var edgeSupportCategories = bottomEdges.SelectMany(edge => edge.GetSections(suite.Item)).Where(p => p.Key == TypeOfProfile.Rabbet).SelectMany(profiles => profiles.Value).ToList();
        var preferedSashProfile = selectedInsertions.Select(insertion => insertion.SashProfile()).UniqueOrDefault();
        // false sorts before true, so sections whose Side1 profile equals the shared sash profile
        // come first, then those with more favorite bits; First throws if there is no rabbet
        // section.
        var sectionInstance =
            edgeSupportCategories.OrderBy(section => section.Side1.Profile != preferedSashProfile).ThenByDescending(secion => MathUtils.CountBits((int)secion.Section.Favorite)).First();
        var profileCombination = ProfileCombination.FromSectionInstance(sectionInstance);
        bestSections.Add(profileCombination, sectionInstance);
        var items = GenerateProfileSelectionItems(bestSections);
        // The combinations currently applied to the bottom edges, without duplicates, decide which
        // item is preselected.
        var bottomEdgePossibibilities = bottomEdges.Select(bottomEdge => ProfileCombination.FromSectionInstance(bottomEdge.GetPayload<SectionGridPayload>().SectionInstance)).Distinct().ToList();
        // When every bottom edge already carries a rabbet, the rabbet item built above is
        // preselected.
        if (bottomEdgePossibibilities.All(combination => combination.ProfileType == TypeOfProfile.Rabbet))
        {
            var defaultConfiguration = items.First(configuration => configuration.Profile.ProfileType == TypeOfProfile.Rabbet);
            SectionItemHelper.SetComboProfileSelectionItems(Control, items, defaultConfiguration);
            return;
        }

        ProfileSelectionItem<ProfileCombination>? selectedItem = null;
        // A single shared combination is preselected; mixed combinations leave the combo without a
        // selection.
        if (bottomEdgePossibibilities.Count == 1)
        {
            var bottomEdgeProfileCombination = bottomEdgePossibibilities[0];
            selectedItem = items.First(configuration => configuration.Profile.Equals(bottomEdgeProfileCombination));
        }

        SectionItemHelper.SetComboProfileSelectionItems(Control, items, selectedItem);
    }

    protected override void OnRegisterControlEvents()
    {
        // Must stay paired with the removal in OnUnregisterControlEvents so the handler is not
        // attached twice.
        Control.OnSelectedItemChanged += OnSelectedItemChanged;
    }

    protected override void OnUnregisterControlEvents()
    {
        Control.OnSelectedItemChanged -= OnSelectedItemChanged;
    }

    private void OnSelectedItemChanged(object sender, ObjectInterchangedArguments<ProfileSelectionItem<ProfileCombination>> e)
    {
        var replacingObject = e.ReplacingObject;
        if (replacingObject == null)
        {
            return;
        }

        var profile = replacingObject.Profile;
        var selectedElements = Content.StatusHandler.Get(StatusType.InDepthSelection).GetAffectedData<IReadableGridElement>().ToList();
        var selectedInsertions = selectedElements.OfType<Surface>().ToList();
        var allSelectedEdges = selectedElements.OfType<Edge>().ToList();
        // Only door insertions contribute bottom edges, and no command runs when they contribute
        // none.
        var insertionsAreDoorsAndSelceted = selectedInsertions.Where(insertion => insertion.GetSashType().IsDoor()).Distinct();
        var bottomEdges = insertionsAreDoorsAndSelceted.SelectMany(insertion => insertion.BottomEdges()).ToList();
        if (bottomEdges.Count == 0)
        {
            return;
        }

        var bottomEdgesAreAllAppliedtoFrames = bottomEdges.All(edge => edge.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.Rabbet));
        var allSelectedEdgesAreFrames = profile.ProfileType == TypeOfProfile.Rabbet;
        // Choosing the rabbet item when every bottom edge already is a rabbet issues no command.
        if (bottomEdgesAreAllAppliedtoFrames && allSelectedEdgesAreFrames)
        {
            return;
        }

        var affectedElements = new List<IReadableGridElement>();
        affectedElements.AddRange(selectedInsertions);
        // elementsToChange refers to the same list as affectedElements, so the edges added below
        // also take part in the fenestration re-selection at the end.
        var elementsToChange = affectedElements;
        IEnumerable<Edge> selectedEdges;
        if (profile.ProfileType != TypeOfProfile.Rabbet)
        {
            IEnumerable<Edge> edges = allSelectedEdges;
            selectedEdges = edges;
        }
        else
        {
            // For a rabbet choice the bottom edges are left out of the re-selected edges; any
            // other choice keeps all selected edges.
            selectedEdges = allSelectedEdges.Except(bottomEdges);
        }

        elementsToChange.AddRange(selectedEdges);
        // A rabbet choice sets only the last requirement flag; any other choice sets all six.
        var requirement = profile.ProfileType == TypeOfProfile.Rabbet
            ? new ProfileCombinationRequirement(false, false, false, false, false, true)
            : new ProfileCombinationRequirement(true, true, true, true, true, true);
        // The command receives only the bottom edges; the selected insertions and other edges
        // serve only to restore the selection afterwards.
        var command = new ChangeProfileCombinationConstructionCommand(Content.Construction, profile, requirement, bottomEdges);
        CallOnEvaluateConstruction(command, new TranslatedText(() => GlobalTranslation.Instance.Tx("Türprofilbelegung geändert", 900, 220)));
        // After the construction is evaluated, fenestration elements whose origin touches any
        // affected element are selected again.
        var fenestrationElements = Content.ElevationBridge.FenestrationElements.Where(element => element.Origin.AffectedData.Intersect(affectedElements).Any()).ToList();
        Content.StatusHandler.Set(fenestrationElements, StatusType.InDepthSelection);
    }

    private IReadOnlyList<ProfileSelectionItem<ProfileCombination>> GenerateProfileSelectionItems(Dictionary<ProfileCombination, SectionInstance> possibilities)
    {
        var dataAccessor = Content.Construction.ElevationGridPayload.SystemContainer.Suite.DataAccessorContainer.DataAccessor;
        var profileSelectionItems = new List<ProfileSelectionItem<ProfileCombination>>();
        // Items follow the dictionary's enumeration order, so the rabbet item added last in
        // OnUpdateControlContent normally ends the list.
        foreach (var possibility in possibilities)
        {
            var profileCombination = possibility.Key;
            var sectionInstance = possibility.Value;
            ProfileSelectionItem<ProfileCombination> item;
            switch (profileCombination.ProfileType)
            {
                // The rabbet item shows one fixed description, and its tooltip is switched off.
                case TypeOfProfile.Rabbet:
                {
                    var translatedText = new TranslatedText(() => GlobalTranslation.Instance.Tx("Rahmen umlaufend", 900, 917));
                    var descriptionItems = new List<ProfileSelectionDescription> { new ProfileSelectionDescription(translatedText, TranslatedText.Nulled, TranslatedText.Nulled) };
                    item = new ProfileSelectionItem<ProfileCombination>(profileCombination, descriptionItems, translatedText.Text);
                    item.ToolTip.IsAvailable.Value = false;
                    break;
                }
                case TypeOfProfile.Sash:
                {
                    var descriptions = new List<ProfileSelectionDescription>();
                    // Descriptions are collected in floor, threshold, wing order; a usage without
                    // a matching block is skipped.
                    if (TryCreateProfileItemText(dataAccessor, sectionInstance, ProfileUsageType.Floor, out var floorDescription))
                    {
                        descriptions.Add(floorDescription);
                    }

                    if (TryCreateProfileItemText(dataAccessor, sectionInstance, ProfileUsageType.CoumpoundThreshold, out var thresholdDescription))
                    {
                        descriptions.Add(thresholdDescription);
                    }

                    if (TryCreateProfileItemText(dataAccessor, sectionInstance, ProfileUsageType.Wing, out var wingDescription))
                    {
                        descriptions.Add(wingDescription);
                    }

                    // Example: a floor name "F" and a wing name "W" with no threshold give the
                    // item text "F / W".
                    var itemText = string.Join(" / ", descriptions.Select(description => description.ProfileName.Text).ToList());
                    item = new ProfileSelectionItem<ProfileCombination>(profileCombination, descriptions, itemText);
                    var transformedBlocks = GetTransformedBlock(dataAccessor, sectionInstance).SelectMany(block => block.Elements).ToList();
                    item.ToolTip.SetSectionBlocks(transformedBlocks);
                    break;
                }
                default:
                    // Only rabbet and sash combinations are supported; any other profile type
                    // throws.
                    throw new ArgumentOutOfRangeException("TypeOfProfile", profileCombination.ProfileType, null);
            }

            profileSelectionItems.Add(item);
        }

        return profileSelectionItems;
    }

    private IReadOnlyList<Block> GetTransformedBlock(IDataAccessor dataAccessor, SectionInstance sectionInstance)
    {
        var blockRefs = sectionInstance.Section.BlockRefs;
        var blocksTransformed = BlockTransformer.GetBlocksTransformed(dataAccessor, blockRefs);
        // System.Numerics multiplies row vectors, so each `matrix *=` applies its transform after
        // those already in the matrix.
        var matrix = System.Numerics.Matrix3x2.Identity;
        if (_sectionPerspective == SectionPerspective.External)
        {
            // The external perspective mirrors the y axis before the rotation.
            matrix *= System.Numerics.Matrix3x2.CreateScale(1f, -1f);
        }

        // -1.57079637 is -π/2 as a float; this rotation maps a point (x, y) to (y, -x), so (1, 0)
        // becomes (0, -1).
        matrix *= System.Numerics.Matrix3x2.CreateRotation(-1.57079637f);
        if (sectionInstance.Section.Side2.Sashtype != DatabaseSashType.Exist)
        {
            // A second y mirror follows the rotation when the section's second side is not an
            // existing sash; with both mirrors applied, (1, 0) ends at (0, 1).
            matrix *= System.Numerics.Matrix3x2.CreateScale(1f, -1f);
        }

        return blocksTransformed.Select(block => block.Value.CloneTransformed(matrix)).ToList();
    }

    private bool TryCreateProfileItemText(IDataAccessor dataAccessor, SectionInstance sectionInstance, ProfileUsageType profileUsageType, out ProfileSelectionDescription profileSelectionDescription)
    {
        // The out value stays null whenever false is returned.
        profileSelectionDescription = null!;
        var blockRefs = sectionInstance.Section.BlockRefs.Where(blockRef => blockRef.ProfileUsageType == profileUsageType).ToList();
        if (blockRefs.Count == 0)
        {
            return false;
        }

        // Only the first block reference with the requested usage is used.
        var block = dataAccessor.GetBlockBy(blockRefs[0].BlockId);
        // Trim is passed as delegates bound to the block's name and description strings rather
        // than as already trimmed text.
        var nameText = new TranslatedText(block.Name.Trim);
        var descriptionText = new TranslatedText(block.Description.Trim);
        // Only the three usage types requested by the sash case have a prefix; any other usage
        // type throws.
        TranslatedText prefixText = profileUsageType switch
        {
            ProfileUsageType.CoumpoundThreshold => new TranslatedText(() => GlobalTranslation.Instance.Tx("Schwelle: ", 900, 1053)),
            ProfileUsageType.Wing => new TranslatedText(() => GlobalTranslation.Instance.Tx("Flügel: ", 900, 1054)),
            ProfileUsageType.Floor => new TranslatedText(() => GlobalTranslation.Instance.Tx("Bodenabschluss: ", 900, 1055)),
            _ => throw new ArgumentOutOfRangeException("profileUsageType", profileUsageType, null)
        };
        profileSelectionDescription = new ProfileSelectionDescription(prefixText, nameText, descriptionText);
        return true;
    }
}
