using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    /// <summary>
    /// View Model for selecting the variant of lift and slide
    /// </summary>
    public sealed class LiftAndSlideVariantSelectionControlViewModel : NotifyingObject
    {
        #region properties

        /// <summary>
        /// Returns whether the selection is open
        /// </summary>
        public ObservableObject<bool> IsOpen
        {
            get;
        } = new(false);

        /// <summary>
        /// Gets a list with all the Variants of LiftAndSlide
        /// </summary>
        public ObservableCollectionRange<LiftAndSlideVariantViewModel> Variants
        {
            get;
        } = new();

        /// <summary>
        /// Returns the currently selected LiftAndSlide variant
        /// </summary>
        public ObservableObject<LiftAndSlideVariantViewModel?> SelectedVariant
        {
            get;
        }

        /// <summary>
        /// Returns the translated text for base profile (Grundprofil) 
        /// </summary>
        private readonly TranslatedText _baseProfileText = new(() => GlobalTranslation.Instance.Tx("Grundprofil", 900, 850));

        /// <summary>
        /// Returns the translated text for sash profile (Flügelprofil) 
        /// </summary>
        private readonly TranslatedText _sashProfileText = new(() => GlobalTranslation.Instance.Tx("Flügelprofil", 900, 851));

        #endregion properties

        #region constructors

        /// <summary>
        /// Creates a new instance of the <see cref="LiftAndSlideVariantSelectionControlViewModel"/> class
        /// </summary>
        public LiftAndSlideVariantSelectionControlViewModel()
        {
            // The callback is passed here rather than in an initializer because OnSelected is an
            // instance method; every later change of Value goes through it, including the initial
            // one set in Update.
            SelectedVariant = new ObservableObject<LiftAndSlideVariantViewModel?>(null, OnSelected);
        }

        #endregion constructors

        #region events

        /// <summary>
        /// Event triggered when LiftAndSlide is changed
        /// </summary>
        public event EventHandler<LiftAndSlideVariantGroup>? LiftAndSlideChanged;

        #endregion events

        #region methods

        /// <summary>
        /// Updates the NotifyingObject
        /// </summary>
        /// <param name="dataAccessor">Instance of <see cref="IDataAccessor"/></param>
        /// <param name="liftAndSlideVariantGroups">List of all available <see cref="LiftAndSlideVariantGroup"/></param>
        /// <param name="currentLiftAndSlideVariantGroup">The current <see cref="LiftAndSlideVariantGroup"/></param>
        public void Update(IDataAccessor dataAccessor, IReadOnlyList<LiftAndSlideVariantGroup> liftAndSlideVariantGroups, LiftAndSlideVariantGroup currentLiftAndSlideVariantGroup)
        {
            if (dataAccessor is null) { throw new ArgumentNullException(nameof(dataAccessor)); }
            if (liftAndSlideVariantGroups is null) { throw new ArgumentNullException(nameof(liftAndSlideVariantGroups)); }
            if (currentLiftAndSlideVariantGroup is null) { throw new ArgumentNullException(nameof(currentLiftAndSlideVariantGroup)); }

            IReadOnlyList<LiftAndSlideVariantViewModel> liftAndSlideVariantElements = GetSelectionElements(dataAccessor, liftAndSlideVariantGroups);

            // Variants is cleared first, so each call to Update replaces any earlier variants
            // with the new set.
            Variants.Clear();
            Variants.AddRange(liftAndSlideVariantElements);
            // First throws if no group has the same UniqueIdentifier as the current one, so the
            // current group must be among the passed groups. Setting Value runs OnSelected, which
            // raises LiftAndSlideChanged and closes the selection even for this initial
            // assignment.
            SelectedVariant.Value = liftAndSlideVariantElements.First(item => item.LiftAndSlideVariantGroup.UniqueIdentifier == currentLiftAndSlideVariantGroup.UniqueIdentifier);
        }

        /// <summary>
        /// Returns all details about profiles and lift-and-slide variants that can be selected
        /// </summary>
        private IReadOnlyList<LiftAndSlideVariantViewModel> GetSelectionElements(IDataAccessor dataAccessor, IReadOnlyList<LiftAndSlideVariantGroup> liftAndSlideVariantGroups)
        {
            List<LiftAndSlideVariantViewModel> result = new List<LiftAndSlideVariantViewModel>();
            // Variants are listed in order of their configuration id, not in the order the groups
            // were passed.
            foreach (LiftAndSlideVariantGroup liftAndSlide in liftAndSlideVariantGroups.OrderBy(group => group.LiftAndSlideConfiguration.Id))
            {
                // Only the first variant of each group is read; an empty LiftAndSlideVariants list
                // throws here.
                Container2d<PreselectionItem> container = liftAndSlide.LiftAndSlideVariants[0].PreselectionContainer;
                // The drawn cross-section is taken from the item at row 1, column 0 of the
                // container (indexer is row first, as in container[y, x] below); that cell must
                // exist and hold a section, otherwise this throws. Each referenced block is cloned
                // with its reference transform before its elements are wrapped for rendering.
                List<BlockRenderElement> blockRenderElements = container[1, 0].Section.Section.BlockRefs
                    .SelectMany(blockReference => dataAccessor.GetBlockBy(blockReference.BlockId).CloneTransformed(blockReference).Elements)
                    .Select(blockElement => new BlockRenderElement(blockElement, DepthSpan.Zero, 1, false))
                    .ToList();

                // Keyed by profile id so a profile that appears in several cells or sides is
                // listed once; the first occurrence found decides its type and width.
                Dictionary<int, ProfileInformationViewModel> profileInformations = new Dictionary<int, ProfileInformationViewModel>();
                // Columns are walked outermost, so within a column rows come first; this order
                // only decides which occurrence of a shared profile wins.
                for (int x = 0; x < container.Columns; x++)
                {
                    for (int y = 0; y < container.Rows; y++)
                    {
                        PreselectionItem preselectionItem = container[y, x];
                        // Empty cells of the container are allowed and skipped.
                        if (preselectionItem is null) { continue; }

                        switch (preselectionItem.Alignment)
                        {
                            case Alignment.Horizontal:
                                Section horizontalSection = preselectionItem.Section.Section;
                                CollectProfileInformations(profileInformations, horizontalSection, dataAccessor);
                                break;
                            case Alignment.Vertical:
                                Section verticalSection = preselectionItem.Section.Section;
                                CollectProfileInformations(profileInformations, verticalSection, dataAccessor);
                                break;
                            // Only horizontal and vertical alignments are expected; any other
                            // value stops building the whole list.
                            default: throw new ArgumentOutOfRangeException(nameof(preselectionItem.Alignment), preselectionItem.Alignment, null);
                        }
                    }
                }

                // The listed profiles are sorted by name, independent of where they were found.
                IReadOnlyList<ProfileInformationViewModel> profileInformation = profileInformations.Values.OrderBy(value => value.Name).ToList();
                LiftAndSlideVariantViewModel liftAndSlideVariantViewModel = new(liftAndSlide, profileInformation, blockRenderElements);
                result.Add(liftAndSlideVariantViewModel);
            }

            return result;
        }

        /// <summary>
        /// Collects the informationen about the profiles in the section
        /// </summary>
        /// <param name="profileInformations">Where to look up already registered profiles and where to put the new informations</param>
        /// <param name="section">The section to check</param>
        /// <param name="dataAccessor">To load profile names</param>
        private void CollectProfileInformations(IDictionary<int, ProfileInformationViewModel> profileInformations, Section? section, IDataAccessor dataAccessor)
        {
            // A missing section contributes no profiles.
            if (section is null) { return; }
            // The numbers 0, 1 and 2 select base, side1 sash and side2 sash in
            // CollectProfileInformation.
            CollectProfileInformation(profileInformations, section, section.Profile, 0, dataAccessor);
            CollectProfileInformation(profileInformations, section, section.Side1.Profile, 1, dataAccessor);
            CollectProfileInformation(profileInformations, section, section.Side2.Profile, 2, dataAccessor);
        }

        /// <summary>
        /// Collects the profile information in an individual aspect of a section definition
        /// </summary>
        /// <param name="profileInformations">Where to look up already registered profiles and where to put the new informations</param>
        /// <param name="section">The section to check</param>
        /// <param name="profileId">The currently relevant profile id</param>
        /// <param name="sideProfile">The type of profile, 0 == base profile, 1 == side1.profile, 2 == side2.profile</param>
        /// <param name="dataAccessor">To load profile names</param>
        private void CollectProfileInformation(IDictionary<int, ProfileInformationViewModel> profileInformations, Section section, int profileId, int sideProfile, IDataAccessor dataAccessor)
        {
            // An id of zero or less means no profile is set on that part and is not listed.
            if (profileId <= 0) { return; }
            // A profile already registered keeps its first entry, even if this occurrence would
            // give another type or width.
            if (profileInformations.ContainsKey(profileId)) { return; }

            string profileName = dataAccessor.GetBlockBy(profileId).Name;
            SectionSideWidths section1Widths = section.Side1[SectionPerspective.Model];
            SectionSideWidths section2Widths = section.Side2[SectionPerspective.Model];
            string profileType;
            float profileWidth;
            switch (sideProfile)
            {
                case 0:
                    profileType = _baseProfileText.Text;
                    // The base profile spans both sides, so its visible width is the sum of the
                    // base widths; e.g. 40 on side1 and 35 on side2 give 75.
                    profileWidth = section1Widths.BaseWidth + section2Widths.BaseWidth;
                    break;
                case 1:
                    profileType = _sashProfileText.Text;
                    // A sash profile shows only the sash width of its own side.
                    profileWidth = section1Widths.SashWidth;
                    break;
                case 2:
                    profileType = _sashProfileText.Text;
                    profileWidth = section2Widths.SashWidth;
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(sideProfile), sideProfile, null);
            }

            profileInformations[profileId] = new ProfileInformationViewModel(profileId, profileName, profileType, profileWidth);
        }

        /// <summary>
        /// Handles the variant selection process
        /// </summary>
        /// <param name="sender">The object that triggered the operation</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnSelected(object? sender, ObjectInterchangedArguments<LiftAndSlideVariantViewModel?> eventArgs)
        {
            LiftAndSlideVariantGroup? newLiftAndSlideVariant = eventArgs.ReplacingObject?.LiftAndSlideVariantGroup;
            // Clearing the selection (new value null) raises no event and leaves IsOpen unchanged.
            if (newLiftAndSlideVariant is null) { return; }

            LiftAndSlideChanged?.Invoke(this, newLiftAndSlideVariant);
            // The event is raised before closing, so handlers run while IsOpen is still true.
            IsOpen.Value = false;
        }

        #endregion methods
    }
}
