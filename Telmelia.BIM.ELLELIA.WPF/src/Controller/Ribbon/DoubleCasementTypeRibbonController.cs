/*
 * Drives a ribbon gallery of double casement types, split into a window group and a door group.
 * OnRecreateControlContent builds the items, each with a translated caption and a generated sash
 * image. OnUpdateControlContent then sets, for each item, whether it shows and whether it is
 * enabled, and selects the type that the center edges of the current area part share. Items must
 * be created first, because the update walks Control.Groups. Picking an item issues an add or
 * remove construction command for those center edges, then marks the touched fenestration elements
 * as the new current area part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon
{
    public sealed class DoubleCasementTypeRibbonController(
        RibbonControllerContent content,
        RibbonGallery<DoubleCasementType> control) : RibbonController<RibbonGallery<DoubleCasementType>>(content, control)
    {
        protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
        {
            // The list is built here with ToList, so the items and their sash images are created
            // once per recreation rather than on each enumeration.
            RibbonGalleryGroup<DoubleCasementType> windowGalleryGroup = new(
                new TranslatedText(() => GlobalTranslation.Instance.Tx("Stulp-Fenster", 900, 821)),
                CreateTypeRibbonGalleryItems(_windowDoubleCasementTypes, recreationData).ToList(),
                true,
                true);

            RibbonGalleryGroup<DoubleCasementType> doorGalleryGroup = new(
                new TranslatedText(() => GlobalTranslation.Instance.Tx("Stulp-Türen", 900, 822)),
                CreateTypeRibbonGalleryItems(_doorDoubleCasementTypes, recreationData).ToList(),
                true,
                true);

            // Groups are passed in this order, so the window group comes before the door group.
            Control.Setup([windowGalleryGroup, doorGalleryGroup]);
        }

        protected override void OnUpdateControlContent()
        {
            DataAccessorContainerItem<Suite> containingSuite = Content.Construction.ElevationGridPayload.SystemContainer.Suite;

            // Only Surface elements of the current area part feed the center edge lookup; any
            // other grid elements are dropped.
            var centerEdges = ConstructionCommandHelper.GetCenterEdges(
                Content.StatusHandler
                    .Get(ElevationModel.Status.StatusType.CurrentAreaPart)
                    .GetAffectedData<IReadableGridElement>()
                    .OfType<Surface>()
                    .ToList());

            // Suite support is computed once per update and reused for every item in both groups.
            var containingDoubleCasementTypes = GetContainingDoubleCasementTypes(containingSuite.Item);

            foreach (RibbonGalleryGroup<DoubleCasementType> ribbonGalleryGroup in Control.Groups)
            {
                foreach (RibbonGalleryItem<DoubleCasementType> ribbonGalleryItem in ribbonGalleryGroup.Items)
                {
                    // A profile combination counts only if every center edge offers it for this
                    // item's type. For example, if edge A offers {P1, P2} and edge B offers {P2,
                    // P3}, the intersection is {P2}, so the item is enabled.
                    var possibleProfilesCombinations = centerEdges
                        .Select(edge => edge.GetProfileCombinationsOrdered(containingSuite.Item, ribbonGalleryItem.Data))
                        .IntersectMany()
                        .ToList();

                    // Visibility depends only on what the suite supports, while enablement depends
                    // on the current edges. An item can therefore be visible but greyed out.
                    ribbonGalleryItem.IsVisible.Value = containingDoubleCasementTypes.Contains(ribbonGalleryItem.Data);
                    ribbonGalleryItem.IsEnabled.Value = possibleProfilesCombinations.Count != 0;
                }

                // Runs after the inner loop has set item visibility, so a group with no visible
                // items is hidden as a whole.
                ribbonGalleryGroup.IsVisible.Value = ribbonGalleryGroup.Items.Any(ribbonGalleryItem => ribbonGalleryItem.IsVisible.Value);
            }

            // Each edge's current type is derived from its section's instance side and the sash
            // types on both sides. Distinct collapses edges that share a type.
            var centerEdgeDoubleCasementTypes = centerEdges
                .Select(edge => DoubleCasementTypeConverter.GetDoubleCasementType(edge.GetSection().InstanceDoubleCasementSide(), edge.GetSashTypeSide1(), edge.GetSashTypeSide2()))
                .Distinct()
                .ToList();

            // A selection is shown only when all center edges agree on exactly one type. If no
            // item carries that type, FirstOrDefault gives null and nothing is selected.
            if (centerEdgeDoubleCasementTypes.Count == 1)
            {
                var currentDoubleCasementType = centerEdgeDoubleCasementTypes[0];
                Control.SelectedItem = Control.Items.FirstOrDefault(item => item.Data == currentDoubleCasementType);
            }
            else
            {
                // Mixed types, or no center edges at all, leave the gallery without a selection.
                Control.SelectedItem = null;
            }
        }

        protected override void OnRegisterControlEvents()
        {
            // Paired with the removal in OnUnregisterControlEvents, so the handler is attached at
            // most once per registration.
            Control.OnSelectedItemChanged += OnSelectedItemChanged;
        }

        protected override void OnUnregisterControlEvents()
        {
            Control.OnSelectedItemChanged -= OnSelectedItemChanged;
        }

        private void OnSelectedItemChanged(object? sender, ObjectInterchangedArguments<RibbonGalleryItem<DoubleCasementType>> e)
        {
            // Ignores events where the selection did not change. A cleared selection (null
            // replacement) never issues a command.
            if (!e.Changed() || e.ReplacingObject == null)
            {
                return;
            }

            var selectedCasementType = e.ReplacingObject.Data;

            // The unfiltered element list is kept, because all of it is added to affectedElements
            // below, not just the surfaces.
            var currentSurfaces = Content.StatusHandler
                .Get(ElevationModel.Status.StatusType.CurrentAreaPart)
                .GetAffectedData<IReadableGridElement>()
                .ToList();
            var centerEdges = ConstructionCommandHelper.GetCenterEdges(currentSurfaces.OfType<Surface>().ToList());

            // Surfaces and center edges together decide which fenestration elements are
            // re-selected after the command.
            var affectedElements = new List<IReadableGridElement>();
            affectedElements.AddRange(currentSurfaces);
            affectedElements.AddRange(centerEdges);

            var currentCenterEdgeDoubleCasementTypes = centerEdges
                .Select(edge => DoubleCasementTypeConverter.GetDoubleCasementType(edge.GetSection().InstanceDoubleCasementSide(), edge.GetSashTypeSide1(), edge.GetSashTypeSide2()))
                .ToList();

            // Returns early when every edge already has the chosen type, e.g. edges [TwoIwInside,
            // TwoIwInside] with TwoIwInside picked. With no center edges at all, Any is false, so
            // nothing happens.
            var possibleChange = currentCenterEdgeDoubleCasementTypes.Any(currentDoubleCasementType => currentDoubleCasementType != selectedCasementType);

            if (!possibleChange)
            {
                return;
            }

            // Choosing None removes the double casement from all collected center edges instead of
            // assigning a type.
            if (selectedCasementType == DoubleCasementType.None)
            {
                var constructionCommand = new RemoveDoubleCasementConstructionCommand(Content.Construction, centerEdges);
                CallOnEvaluateConstruction(constructionCommand, new TranslatedText(() => GlobalTranslation.Instance.Tx("Mehrteiliges Element entfernt", 900, 192)));
            }
            else
            {
                var suite = Content.Construction.ElevationGridPayload.SystemContainer.Suite;

                // These are the candidate combinations for the new type that every edge supports,
                // in the order GetProfileCombinationsOrdered returns them.
                var jointedProfilesCombinations = centerEdges
                    .Select(edge => edge.GetProfileCombinationsOrdered(suite.Item, selectedCasementType))
                    .IntersectMany()
                    .ToList();

                // Despite the name, this holds the combinations the edges use now, taken from
                // their sections.
                var possibleProfilesCombinations = centerEdges
                    .Select(edge => ProfileCombination.FromSectionInstance(edge.GetSection()))
                    .Distinct()
                    .ToList();

                ProfileCombination? profileCombinationOption = null;
                // An existing combination is carried over only when all edges currently share a
                // single one. Otherwise no reference exists to match against.
                if (possibleProfilesCombinations.Count == 1)
                {
                    profileCombinationOption = GetSimilarProfileCombination(jointedProfilesCombinations, possibleProfilesCombinations[0]);
                }

                // With no similar match, the first common combination is used. First requires the
                // list to be non-empty, which is the same condition OnUpdateControlContent uses to
                // enable the item.
                var profileCombination = profileCombinationOption ?? jointedProfilesCombinations.First();

                var constructionCommand = new AddDoubleCasementConstructionCommand(Content.Construction, centerEdges, profileCombination, selectedCasementType);
                CallOnEvaluateConstruction(constructionCommand, new TranslatedText(() => GlobalTranslation.Instance.Tx("Mehrteiliges Element hinzugefügt", 900, 191)));
            }

            // Runs after the command has been passed to CallOnEvaluateConstruction. It keeps each
            // fenestration element whose origin data overlaps the surfaces or edges the command
            // touched.
            var affectedFenestrationElements = Content.ElevationBridge.FenestrationElements
                .Where(element => element.Origin.AffectedData.Intersect(affectedElements).Any())
                .ToList();

            Content.StatusHandler.Set(affectedFenestrationElements, ElevationModel.Status.StatusType.CurrentAreaPart);
        }

        /// <summary>
        /// Works in two passes and returns the first hit in list order. The first pass looks for
        /// exact equality. The second uses a ProfileCombinationRequirement with its first three
        /// flags set and the last three cleared. If both passes fail it returns null, and the
        /// caller falls back to the first candidate.
        /// </summary>
        private static ProfileCombination? GetSimilarProfileCombination(
            IReadOnlyList<ProfileCombination> possibleProfilesCombinations,
            ProfileCombination referenceCombination)
        {
            foreach (var option in possibleProfilesCombinations)
            {
                if (referenceCombination.Equals(option))
                {
                    return option;
                }
            }

            var firstComparison = new ProfileCombinationRequirement(true, true, true, false, false, false);

            foreach (var option in possibleProfilesCombinations)
            {
                if (firstComparison.Matches(referenceCombination, option))
                {
                    return option;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds candidate types from the suite's double casement sections, then keeps only those
        /// whose two sash types both appear in UsedSashTypes. For example, a section with
        /// TwoIw_InsideTop on both sides adds the four window types, and each survives only if its
        /// sash types are used by the suite.
        /// </summary>
        private static List<DoubleCasementType> GetContainingDoubleCasementTypes(Suite suite)
        {
            GetDoubleCasementTypes(suite.Sections,
                out var windowInside,
                out var windowOutside,
                out var doorInside,
                out var doorOutside);

            // The HashSet keeps each type once, even if several flags add overlapping sets. The
            // result's order follows set enumeration, and callers only test membership.
            var doubleCasementTypes = new HashSet<DoubleCasementType>();

            if (windowInside)
            {
                doubleCasementTypes.Add(DoubleCasementType.TwoIwInside);
                doubleCasementTypes.Add(DoubleCasementType.TwoWiInside);
                doubleCasementTypes.Add(DoubleCasementType.TwoIwIw);
                doubleCasementTypes.Add(DoubleCasementType.TwoWiWi);
            }

            if (doorInside)
            {
                doubleCasementTypes.Add(DoubleCasementType.TwoDiInside);
                doubleCasementTypes.Add(DoubleCasementType.TwoDeInside);
            }

            if (doorOutside)
            {
                doubleCasementTypes.Add(DoubleCasementType.TwoDiOutside);
                doubleCasementTypes.Add(DoubleCasementType.TwoDeOutside);
            }

            // determined by available profiles
            var sashTypesPossible = suite.UsedSashTypes.Values
                .SelectMany(item => item)
                .ToHashSet();

            return doubleCasementTypes
                .Where(doubleCasementType => ContainsDoubleCasementType(sashTypesPossible, doubleCasementType))
                .ToList();
        }

        /// <summary>
        /// Both sash types of the pair must be available. The instance value from GetSashTypes
        /// plays no part here.
        /// </summary>
        private static bool ContainsDoubleCasementType(IReadOnlyCollection<SashType> sashTypesPossible, DoubleCasementType doubleCasementType)
        {
            doubleCasementType.GetSashTypes(out var sashType1, out var sashType2, out _);
            return sashTypesPossible.Contains(sashType1) && sashTypesPossible.Contains(sashType2);
        }

        /// <summary>
        /// All flags start as false, so an empty section list, or one without double casements,
        /// reports nothing. Only sections with DoubleCasement above zero are checked, and both
        /// sides must carry the same sash type. The else-if chain lets one section set at most one
        /// flag, but flags build up across sections.
        /// </summary>
        private static void GetDoubleCasementTypes(IReadOnlyList<Section> sections, out bool windowInside, out bool windowOutside, out bool doorInside, out bool doorOutside)
        {
            windowInside = false;
            windowOutside = false;
            doorInside = false;
            doorOutside = false;

            foreach (var section in sections.Where(section => section.DoubleCasement > 0))
            {
                if (section.Side1.Sashtype == DatabaseSashType.TwoIw_InsideTop &&
                    section.Side2.Sashtype == DatabaseSashType.TwoIw_InsideTop)
                {
                    windowInside = true;
                }
                else if (section.Side1.Sashtype == DatabaseSashType.TwoIw_OutsideTop &&
                         section.Side2.Sashtype == DatabaseSashType.TwoIw_OutsideTop)
                {
                    windowOutside = true;
                }
                else if (section.Side1.Sashtype == DatabaseSashType.TwoEDoor_InsideRight &&
                         section.Side2.Sashtype == DatabaseSashType.TwoEDoor_InsideRight)
                {
                    doorInside = true;
                }
                else if (section.Side1.Sashtype == DatabaseSashType.TwoEDoor_OutsideRight &&
                         section.Side2.Sashtype == DatabaseSashType.TwoEDoor_OutsideRight)
                {
                    doorOutside = true;
                }
            }
        }

        /// <summary>
        /// The result is lazy, and OnRecreateControlContent materializes it with ToList.
        /// </summary>
        private static IEnumerable<RibbonGalleryItem<DoubleCasementType>> CreateTypeRibbonGalleryItems(
            IReadOnlyList<DoubleCasementType> doubleCasementTypes,
            RibbonRecreationData recreationData)
        {
            return doubleCasementTypes
                .Select(doubleCasementType => CreateTypeRibbonGalleryItem(doubleCasementType, recreationData));
        }

        private static RibbonGalleryItem<DoubleCasementType> CreateTypeRibbonGalleryItem(DoubleCasementType doubleCasementType, RibbonRecreationData recreationData)
        {
            var tooltipDescription = new TranslatedText(
                () => GlobalTranslation.Instance.Tx("Weist diesen Stulptyp durch die Auswahl zu.", 900, 823));

            // The caption is a lambda, so it is rebuilt on translation refresh. The section
            // perspective, however, is captured from recreationData, so a perspective change needs
            // a recreation to update the text.
            var text = new TranslatedText(() => GetTypeDescription(doubleCasementType) + ", " + GetOpeningDescription(doubleCasementType, recreationData.SectionPerspective));

            var tooltipViewModel = new TooltipViewModel(text, tooltipDescription, null);

            // Window types get a 192x128 image and door types a 128x128 image, chosen by
            // membership in _windowDoubleCasementTypes.
            var sashTypeGenerator = new SashImageGenerator
            {
                ImageWidth = _windowDoubleCasementTypes.Contains(doubleCasementType) ? 192 : 128,
                ImageHeight = 128
            };

            doubleCasementType.GetSashTypes(out var sashType1, out var sashType2, out _);

            var importSourceImage = sashTypeGenerator.CreateImageFromSashTypes(
                [sashType1, sashType2],
                recreationData.SectionPerspective,
                recreationData.SymbolView);

            return new RibbonGalleryItem<DoubleCasementType>(
                text,
                TranslatedText.Nulled,
                tooltipViewModel,
                doubleCasementType,
                importSourceImage,
                true,
                true);
        }

        /// <summary>
        /// Types that share a label here, such as TwoDiInside and TwoDeInside, are told apart in
        /// the caption by GetOpeningDescription. Any type not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string GetTypeDescription(DoubleCasementType doubleCasementType)
        {
            switch (doubleCasementType)
            {
                case DoubleCasementType.None:
                    return GlobalTranslation.Instance.Tx("Keine Stulpbelegung", 900, 356);
                case DoubleCasementType.TwoIwInside:
                    return GlobalTranslation.Instance.Tx("Fenster Dreh-/Kipp + Dreh", 900, 224);
                case DoubleCasementType.TwoWiInside:
                    return GlobalTranslation.Instance.Tx("Fenster Dreh + Dreh-/Kipp", 900, 225);
                case DoubleCasementType.TwoDiInside:
                case DoubleCasementType.TwoDeInside:
                    return GlobalTranslation.Instance.Tx("Tür 2 flg. innen", 900, 1056);
                case DoubleCasementType.TwoDiOutside:
                case DoubleCasementType.TwoDeOutside:
                    return GlobalTranslation.Instance.Tx("Tür 2 flg. außen", 900, 1057);
                case DoubleCasementType.TwoIwIw:
                case DoubleCasementType.TwoWiWi:
                    return GlobalTranslation.Instance.Tx("Fenster Dreh + Dreh", 900, 1058);
                default:
                    throw new ArgumentOutOfRangeException(nameof(doubleCasementType), doubleCasementType, null);
            }
        }

        /// <summary>
        /// The left/right wording mirrors with the viewing side. Instance 1 reads as right from
        /// inside and left from outside, and instance 2 the reverse. Any other instance value or
        /// perspective throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetOpeningDescription(DoubleCasementType doubleCasementType, SectionPerspective sectionPerspective)
        {
            doubleCasementType.GetSashTypes(out _, out _, out var instance);

            switch (instance)
            {
                case 1 when sectionPerspective == SectionPerspective.Inside:
                case 2 when sectionPerspective == SectionPerspective.Outside:
                    return GlobalTranslation.Instance.Tx("Gangflügel Rechts", 900, 1059);
                case 1 when sectionPerspective == SectionPerspective.Outside:
                case 2 when sectionPerspective == SectionPerspective.Inside:
                    return GlobalTranslation.Instance.Tx("Gangflügel Links", 900, 1060);
                default:
                    throw new ArgumentOutOfRangeException(nameof(doubleCasementType), doubleCasementType, null);
            }
        }

        /// <summary>
        /// This order sets the item order in the window group, and membership also picks the wider
        /// sash image.
        /// </summary>
        private static readonly IReadOnlyList<DoubleCasementType> _windowDoubleCasementTypes =
        [
            DoubleCasementType.TwoWiInside,
            DoubleCasementType.TwoIwInside,
            DoubleCasementType.TwoIwIw,
            DoubleCasementType.TwoWiWi
        ];

        /// <summary>
        /// This order sets the item order in the door group.
        /// </summary>
        private static readonly IReadOnlyList<DoubleCasementType> _doorDoubleCasementTypes =
        [
            DoubleCasementType.TwoDiInside,
            DoubleCasementType.TwoDeInside,
            DoubleCasementType.TwoDiOutside,
            DoubleCasementType.TwoDeOutside
        ];
    }
}
