/*
 * Holds two lists of selectable lift-and-slide types, split into sliding doors and all other
 * kinds, and reports the variant group that belongs to the chosen type. Update stores the groups,
 * builds one item per distinct type and sets flags telling whether each list has entries. Both the
 * Selected command and each item's own select command lead to ExecuteSelected. ExecuteSelected
 * looks up the stored groups, raises LiftAndSlideChanged and then closes by clearing IsOpen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class LiftAndSlideTemplateSelectionControlViewModel : NotifyingObject
    {
        public ObservableObject<bool> IsOpen { get; } = new ObservableObject<bool>(false);

        public ObservableObject<bool> ContainsLiftAndSlide { get; } = new ObservableObject<bool>(false);

        public ObservableObject<bool> ContainsLiftSlide { get; } = new ObservableObject<bool>(false);

        public TranslatedText CaptionLiftAndSlideCaptionText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Hebe- und Schiebetür", 900, 848));

        public TranslatedText CaptionSlideCaptionText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Schiebetür", 900, 849));

        public ObservableCollectionRange<SelectionViewItem> LiftAndSlideItems { get; } = new ObservableCollectionRange<SelectionViewItem>();

        public ObservableCollectionRange<SelectionViewItem> SlideItems { get; } = new ObservableCollectionRange<SelectionViewItem>();

        /// <summary>
        /// Starts empty, so a selection before Update finds no group and throws instead of failing
        /// on null.
        /// </summary>
        private IReadOnlyList<LiftAndSlideVariantGroup> _possibleLiftAndSlideVariantGroups = new List<LiftAndSlideVariantGroup>();

        public LiftAndSlideTemplateSelectionControlViewModel()
        {
            Selected = new RelayCommand(ExecuteSelected);
        }

        public RelayCommand Selected { get; }

        public event EventHandler<LiftAndSlideVariantGroup>? LiftAndSlideChanged;

        public void Update(IReadOnlyList<LiftAndSlideVariantGroup> liftAndSlideVariantGroups)
        {
            // The groups are kept because ExecuteSelected resolves the chosen type against them
            // later.
            _possibleLiftAndSlideVariantGroups = liftAndSlideVariantGroups ?? throw new ArgumentNullException(nameof(liftAndSlideVariantGroups));
            // Distinct keeps the order in which each type first appears in the groups, and the
            // items follow that order.
            var possibleLiftAndSlideTypes = liftAndSlideVariantGroups.Select(group => group.Type).Distinct().ToList();

            GeneratePossibleTypeList(possibleLiftAndSlideTypes, out var liftAndSlides, out var slides);
            LiftAndSlideItems.AddRange(liftAndSlides, true);
            SlideItems.AddRange(slides, true);

            // These flags tell whether each list received any item in this update.
            ContainsLiftAndSlide.Value = liftAndSlides.Count > 0;
            ContainsLiftSlide.Value = slides.Count > 0;
        }

        private void GeneratePossibleTypeList(IReadOnlyList<LiftAndSlideType> possibleLiftAndSlideTypes, out List<SelectionViewItem> liftAndSlideItems, out List<SelectionViewItem> slideItems)
        {
            liftAndSlideItems = new List<SelectionViewItem>();
            slideItems = new List<SelectionViewItem>();
            foreach (var type in possibleLiftAndSlideTypes)
            {
                var item = new SelectionViewItem
                {
                    Content = type,
                    IsVisible = true,
                    Name = null,
                    ImageStream = LiftAndSlideTypeHelper.AsImage(type),
                    ToolTip = LiftAndSlideTypeHelper.GenerateTooltipText(type),
                    IsLocked = false
                };
                // Item clicks go straight to ExecuteSelected, the same handler the Selected
                // command uses.
                item.SelectCommand.OnExecute += ExecuteSelected;

                // Only sliding-door types go to SlideItems; every other sliding kind lands in
                // LiftAndSlideItems.
                if (type.GetSlidingType() == SlidingType.slidingDoor)
                {
                    slideItems.Add(item);
                }
                else
                {
                    liftAndSlideItems.Add(item);
                }
            }
        }

        private void ExecuteSelected(object? sender, EventArgs eventArgs)
        {
            // The command parameter must be the clicked SelectionViewItem, and its Content a
            // LiftAndSlideType; otherwise the casts throw.
            var item = (SelectionViewItem) ((ExecuteRelayCommandEventArgs) eventArgs).Parameter!;
            var selectedLiftAndSlideType = (LiftAndSlideType) item.Content!;

            // When several groups share the type, the one with the lowest configuration Id wins.
            // For example, Ids 7 and 3 yield the group with Id 3. When no group matches and MinBy
            // gives null, an exception is thrown.
            var group = _possibleLiftAndSlideVariantGroups.Where(group => group.Type == selectedLiftAndSlideType).MinBy(group => group.LiftAndSlideConfiguration.Id) ?? throw new Exception("Unable to find elevation with selected LiftAndSlideType.");

            LiftAndSlideChanged?.Invoke(this, group);
            // The event is raised before IsOpen is cleared, so handlers run while the control is
            // still marked open.
            IsOpen.Value = false;
        }
    }
}
