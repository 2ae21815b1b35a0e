/*
 * Presents the lift-and-slide types offered by the model's system container as selectable items,
 * and filters them by text and by sliding kind. The constructor asks LiftAndSlideVariantFactory
 * for the variant groups and two support flags. GenerateItems turns the distinct group types into
 * items. AllAvailableParameterDefinitions turns the flags into check boxes. Each check box change
 * re-runs FilterItems, which sets each item's visibility from both the check boxes and the text
 * filter. Choosing an item stores it as SelectedItem and moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class LiftAndSlideSelectionViewModel : SelectionViewModel
    {
        /// <summary>
        /// These flags come from the factory and decide which sliding-kind check boxes
        /// AllAvailableParameterDefinitions offers; each one is fixed after construction.
        /// </summary>
        private readonly bool _supportsLiftAndSlide;
        private readonly bool _supportsSlide;

        /// <summary>
        /// Cache for AllAvailableParameterDefinitions; it stays null until the first read and then
        /// holds the same list, so the check boxes and their event handlers are created only once.
        /// </summary>
        private IReadOnlyList<ParameterDefinitionViewModel<SlidingType>>? _allAvailableParameterDefinitions;

        public LiftAndSlideSelectionViewModel(LiftAndSlideSelectionModel model)
            : base(new TranslatedText(() => GlobalTranslation.Instance.Tx("Hebe- und Schiebetürauswahl", 900, 683)))
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));

            // When the image cannot be read, BrandingLogo stays null.
            if (model.StartupInformations.BrandingLogo.TryGetImage(out var image))
            {
                BrandingLogo = image;
            }

            var liftAndSlideVariantFactory = new LiftAndSlideVariantFactory(Model.SystemContainer);
            // A single Generate call returns the groups and both support flags, so the items and
            // the check boxes are derived from the same system container.
            LiftAndSlideVariantGroups = liftAndSlideVariantFactory.Generate(out var supportsLiftAndSlide, out var supportsSlide);
            _supportsLiftAndSlide = supportsLiftAndSlide;
            _supportsSlide = supportsSlide;
        }

        public byte[]? BrandingLogo { get; }

        public LiftAndSlideSelectionModel Model { get; }

        private IReadOnlyList<LiftAndSlideVariantGroup> LiftAndSlideVariantGroups { get; }

        protected override IEnumerable<SelectionViewItem> GenerateItems()
        {
            // Distinct types present in the groups; only these become items.
            var possibleLiftAndSlideTypes = LiftAndSlideVariantGroups.Select(group => group.Type).Distinct().ToList();
            var result = new List<SelectionViewItem>();
            // The loop runs over the enum values rather than the groups, so items follow enum
            // declaration order whatever order the groups come in. Distinct drops values that
            // repeat under alias names, and none is never offered.
            foreach (var type in Enum.GetValues(typeof(LiftAndSlideType)).Cast<LiftAndSlideType>().Distinct()
                         .Where(type => type != LiftAndSlideType.none))
            {
                if (!possibleLiftAndSlideTypes.Contains(type))
                {
                    continue;
                }

                var item = new SelectionViewItem
                {
                    Content = type,
                    IsVisible = true,
                    Name = null,
                    ImageStream = LiftAndSlideTypeHelper.AsImage(type),
                    ToolTip = LiftAndSlideTypeHelper.GenerateTooltipText(type),
                    IsLocked = false
                };
                // Every item's select command routes to OnSelectedTypeChanged.
                item.SelectCommand.OnExecute += OnSelectedTypeChanged;
                result.Add(item);
            }

            return result;
        }

        public override void FilterItems(string filter)
        {
            // Collects the sliding kinds whose check box is ticked; an empty set means no kind
            // filter.
            var filteredSlidingTypes = new HashSet<SlidingType>();
            // The first access to this property builds the check boxes, which reads Items.
            foreach (var parameterValue in AllAvailableParameterDefinitions.SelectMany(parameterDefinition => parameterDefinition.AvailableValues))
            {
                if (!parameterValue.IsChecked)
                {
                    continue;
                }

                filteredSlidingTypes.Add(parameterValue.AttachedData);
            }

            foreach (var item in Items)
            {
                var type = (LiftAndSlideType) item.Content;
                var slidingType = type.GetSlidingType();
                var typeString = Enum.GetName(typeof(LiftAndSlideType), type);
                // Matching ignores case, because both sides are upper-cased invariantly. A null or
                // empty filter matches any item whose enum name is non-empty.
                var isShownInFilter = !string.IsNullOrEmpty(typeString) && (string.IsNullOrEmpty(filter) || typeString.ToUpperInvariant().Contains(filter.ToUpperInvariant()));
                // Items built by GenerateItems have a null Name, so for them only the enum name
                // and the tooltip can match.
                var isShownInSelectionViewItemName = !string.IsNullOrEmpty(item.Name) && (string.IsNullOrEmpty(filter) || item.Name.ToUpperInvariant().Contains(filter.ToUpperInvariant()));
                var isShownInSelectionViewItemToolTip = !string.IsNullOrEmpty(item.ToolTip) && (string.IsNullOrEmpty(filter) || item.ToolTip.ToUpperInvariant().Contains(filter.ToUpperInvariant()));

                // True when no kind is checked, or when this item's kind is among the checked
                // kinds.
                var areAllParameterValuesUnchecked = filteredSlidingTypes.Count == 0 || filteredSlidingTypes.Contains(slidingType);

                // For example, if only the sliding door box is ticked, a lift-and-slide item stays
                // hidden even when its name matches the text. With no box ticked, visibility
                // depends on the text alone.
                item.IsVisible = areAllParameterValuesUnchecked && (isShownInFilter || isShownInSelectionViewItemName || isShownInSelectionViewItemToolTip);
            }
        }

        /// <summary>
        /// Labels each check box with the number of items of its sliding kind.
        /// </summary>
        private void UpdateParameterValueDisplayNames(IReadOnlyList<ParameterDefinitionViewModel<SlidingType>> parameterDefinitions)
        {
            foreach (var parameterValue in parameterDefinitions.SelectMany(parameterDefinition => parameterDefinition.AvailableValues))
            {
                var slidingType = parameterValue.AttachedData;
                // The count covers all items, visible or not. It is taken only when the cached
                // definitions are first built, so later changes to Items do not change the labels.
                var elementCount = Items.Count(item => ((LiftAndSlideType) item.Content).GetSlidingType() == slidingType);
                parameterValue.SetDisplayName(elementCount);
            }
        }

        private void OnSelectedTypeChanged(object? sender, EventArgs e)
        {
            // This expects the command to be executed with its own SelectionViewItem as parameter;
            // any other argument type makes the cast throw.
            SelectedItem = (SelectionViewItem) ((ExecuteRelayCommandEventArgs) e).Parameter!;
            // SelectedItem is set first, so it is already in place when InvokeOnNext runs.
            InvokeOnNext();
        }

        public string Description => GlobalTranslation.Instance.Tx("Die gewählte Suite enthält ausschließlich Profile, mit denen sich HST-Positionen bauen lassen.#1Bitte wählen Sie eine vordefinierte Postition.", 900, 684, Environment.NewLine);

        public IReadOnlyList<ParameterDefinitionViewModel<SlidingType>> AllAvailableParameterDefinitions
        {
            get
            {
                if (_allAvailableParameterDefinitions != null)
                {
                    return _allAvailableParameterDefinitions;
                }

                var liftAndSlideName = GlobalTranslation.Instance.Tx("Hebe- und Schiebetürauswahl", 900, 683);
                var result = new List<ParameterDefinitionViewModel<SlidingType>>();

                var slidingTypeDefinition = new ParameterDefinitionViewModel<SlidingType>(liftAndSlideName);

                if (_supportsLiftAndSlide)
                {
                    var liftAndSlide = new ParameterValueViewModel<SlidingType>(GlobalTranslation.Instance.Tx("Hebe- und Schiebetür", 900, 674), SlidingType.liftAndSlide);
                    // Each toggle re-applies the current text filter together with the new check
                    // box state.
                    liftAndSlide.IsCheckedChanged += (_, _) => FilterItems(FilterEntry!);
                    slidingTypeDefinition.AvailableValues.Add(liftAndSlide);
                }

                if (_supportsSlide)
                {
                    var slide = new ParameterValueViewModel<SlidingType>(GlobalTranslation.Instance.Tx("Schiebetür", 900, 796), SlidingType.slidingDoor);
                    slide.IsCheckedChanged += (_, _) => FilterItems(FilterEntry!);
                    slidingTypeDefinition.AvailableValues.Add(slide);
                }

                result.Add(slidingTypeDefinition);
                // Item counts are written onto the values before the list is cached and returned.
                UpdateParameterValueDisplayNames(result);
                return _allAvailableParameterDefinitions = result;
            }
        }
    }
}
