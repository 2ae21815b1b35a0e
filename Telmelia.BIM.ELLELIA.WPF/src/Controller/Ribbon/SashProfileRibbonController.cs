/*
 * Fills a sash profile combo from the current selection and turns the user's pick into a sash
 * profile change on the construction. Recreation stores the section perspective and then updates.
 * An update offers nothing when any edge of a selected surface has a double casement or the suite
 * contains lift and slide; otherwise it offers profiles derived from each surface's possible sash
 * profiles. Picking an item raises a ChangeSashProfileConstructionCommand through the base event
 * and then rebuilds the selection from the matching fenestration elements. The perspective field
 * is set only on recreation, so any update before that uses its default value.
 */
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class SashProfileRibbonController : RibbonController<RibbonCombo<ProfileSelectionItem<int>>>
{
   //---------------- Fields ----------------
   private SectionPerspective _sectionPerspective;

   //---------------- Constructor ----------------
   public SashProfileRibbonController(RibbonControllerContent content, RibbonCombo<ProfileSelectionItem<int>> control) : base(content, control) { }

   //---------------- Overrides ----------------
   protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
   {
      _sectionPerspective = recreationData.SectionPerspective!;
      OnUpdateControlContent();
   }

   protected override void OnUpdateControlContent()
   {
      var surfaces = Content.StatusHandler.Get(StatusType.Selection).GetAffectedData<Surface>();

      bool hasDoubleCasement = surfaces.SelectMany(insertion => insertion.Edges).Any(edge =>
         edge.GetSection().Section.DoubleCasement > 0);
      DataAccessorContainerItem<Suite> suite = Content.Construction.ElevationGridPayload.SystemContainer.Suite;

      bool representsLiftSlide = suite.Item.SuiteContent.ContainsLiftAndSlide;
      if (hasDoubleCasement || representsLiftSlide)
      {
         // Passes an empty list and a null selection, so the combo offers no profiles in these
         // cases.
         Control.SetComboProfileSelectionItems(new List<ProfileSelectionItem<int>>(), null);
         return;
      }

      // Nullable result from UniqueOrDefault; when it has no value, -1 is passed as the inactive
      // profile.
      int inactiveSashProfile = surfaces.Select(insertion => insertion.SashProfile()).UniqueOrDefault().GetValueOrDefault(-1);
      var profiles = surfaces.Select(insertion => insertion.PossibleSashProfiles(suite.Item, insertion.GetSashType())).IntersectMany();
      SectionItemHelper.CreateComboSingleProfileSelectionItems(Content.Construction, Control, profiles, inactiveSashProfile, _sectionPerspective);
   }

   protected override void OnRegisterControlEvents() => Control.OnSelectedItemChanged += OnSelectedItemChanged;

   protected override void OnUnregisterControlEvents() => Control.OnSelectedItemChanged -= OnSelectedItemChanged;

   private void OnSelectedItemChanged(object sender, ObjectInterchangedArguments<ProfileSelectionItem<int>> e)
   {
      // When no item replaces the old one, there is nothing to apply.
      if (e.ReplacingObject is null) return;

      int newProfile = e.ReplacingObject.Profile;

      var selection = Content.StatusHandler.Get(StatusType.Selection).GetAffectedData<IReadableGridElement>();
      List<Surface> surfaces = selection.OfType<Surface>().ToList();
      var edges = selection.OfType<Edge>().ToList();

      List<IReadableGridElement> affectedElements = new();
      affectedElements.AddRange(surfaces);
      // Edges stay affected unless they are sill-category bottom edges of door surfaces, so those
      // edges are left out of the reselection below.
      affectedElements.AddRange(edges.Except(surfaces.Where(insertion => insertion.GetSashType().IsDoor()).SelectMany(insertion => insertion.BottomEdges())
         .Where(edge => edge.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.Sill))));
      var currentProfile = surfaces.Select(insertion => insertion.SashProfile()).UniqueOrDefault();
      // currentProfile is nullable; when it has no value the comparison is false, so the command
      // still runs.
      if (currentProfile == newProfile) return;

      // This construction command must not be called as use case for the ChangeSashProfileConstructionCommand. This means that the potential selection of all
      // construction which isn't represented by surfaces won't be done, because on initialization all currently selected sash profiles can be calculated and
      // therefore the possible profile can be threated when the selected profile list just gets empty.
      var constructionCommand = new ChangeSashProfileConstructionCommand(Content.Construction, newProfile, surfaces);
      // Hands the command to the subscriber; the commit message is wrapped in a delegate around
      // the translation lookup rather than resolved here.
      CallOnEvaluateConstruction(constructionCommand, new TranslatedText(() => GlobalTranslation.Instance.Tx("Flügelprofil gewechselt", 900, 177)));

      // Selects the fenestration elements whose origin data shares any element with the affected
      // set, so the status selection follows the changed elements.
      var elevationElements = Content.ElevationBridge.FenestrationElements.Where(element => element.Origin.AffectedData.Intersect(affectedElements).Any()).ToList();
      Content.StatusHandler.Set(elevationElements, StatusType.Selection);
   }
}
