/*
 * Fills a ribbon combo box with the profile combinations that every selected double-casement
 * center edge can take, and applies the user's pick to those edges. Edges come from the surfaces
 * in the current transient result, and both the update and the selection handler read them again.
 * Each offered combination becomes an item with a label built from its profile names and a tooltip
 * drawing of a matching section. That drawing is oriented by the section perspective stored at
 * recreation. A pick becomes a ChangeProfileCombinationConstructionCommand on only the edges that
 * do not already carry it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class DoubleCasementProfileRibbonController(RibbonControllerContent content, RibbonCombo<ProfileSelectionItem<ProfileCombination>> control)
  : RibbonController<RibbonCombo<ProfileSelectionItem<ProfileCombination>>>(content, control){
  /// <summary>
  /// Set on recreation and read when tooltip drawings are built; it keeps its default value until
  /// the first recreation.
  /// </summary>
  private SectionPerspective _sectionPerspective;

  protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
  {
    // Stored before the update because the update builds the tooltip blocks from it.
    _sectionPerspective = recreationData.SectionPerspective;
    OnUpdateControlContent();
  }

  protected override void OnUpdateControlContent()
  {
    var edges = ConstructionCommandHelper.GetCenterEdges(Content.StatusHandler.Get(StatusType.CurrentTransientResult).GetAffectedData<ConstructionModel.Core.IReadableGridElement>().OfType<ConstructionModel.Core.Surface>().ToList());

    var elevationGridPayload = Content.Construction.ElevationGridPayload;
    var suite = elevationGridPayload.SystemContainer.Suite;

    // One type per edge whose section side and sash types form a double casement; edges giving
    // NoDoubleCasement add nothing. The query is deferred and re-evaluated by the loop below.
    var doubleCasementTypes = edges
      .Select(edge => DoubleCasementTypeConverter.GetDoubleCasementType(edge.GetSection().InstanceDoubleCasementSide(), edge.GetSashTypeSide1(), edge.GetSashTypeSide2()))
      .Where(doubleCasementType => doubleCasementType != DoubleCasementType.NoDoubleCasement);

    var combinationPerEdge = new List<List<ProfileCombination>>();
    // For each type, the ordered combinations of every edge are intersected, so each list keeps
    // only what all edges allow for that type.
    foreach(var doubleCasementType in doubleCasementTypes)
    {
      var combinationsOrdered = edges.Select(edge => edge.GetProfileCombinationsOrdered(suite.Item, doubleCasementType)).IntersectMany().ToList();
      combinationPerEdge.Add(combinationsOrdered);
    }

    // nimm die sortierten Schnittmenge als Eingabe für die Combobox.
    var currentSelection = combinationPerEdge.IntersectMany().Select(item => GenerateProfileSelectionItem(elevationGridPayload, item)).ToList();

    // jetzt die Werte des aktuellen Profils:
    var currentProfiles = edges.Select(edge => ProfileCombination.FromSectionInstance(edge.GetSection())).Distinct().ToList();
    // An item is preselected only when all edges share one combination and that combination is in
    // the offered list; otherwise null is passed.
    ProfileSelectionItem<ProfileCombination>? currentProfile = null;
    if(1 == currentProfiles.Count)
    {
      var currentProfileCombination = currentProfiles.First();
      currentProfile = currentSelection.FirstOrDefault(item => item.Profile.Equals(currentProfileCombination));
    }

    // Dann kann das ViewModel bedient werden
    Control.SetComboProfileSelectionItems(currentSelection, currentProfile);
  }

  protected override void OnRegisterControlEvents()
  {
    Control.OnSelectedItemChanged += OnSelectedItemChanged;
  }

  protected override void OnUnregisterControlEvents()
  {
    Control.OnSelectedItemChanged -= OnSelectedItemChanged;
  }

  private void OnSelectedItemChanged(object sender, ObjectInterchangedArguments<ProfileSelectionItem<ProfileCombination>> arguments)
  {
    // Ignores re-selecting the same item and a cleared selection.
    if(!arguments.Changed() || arguments.ReplacingObject == null)
    {
      return;
    }

    var fenestrationElements = Content.StatusHandler.Get(StatusType.CurrentTransientResult).GetAffectedData<ConstructionModel.Core.IReadableGridElement>();
    var profileCombination = arguments.ReplacingObject.Profile;
    var profileCombinationRequirement = new ProfileCombinationRequirement(true, true, true, true, true, true);

    // Teile, die bearbeitet werden sollen, einsammeln:
    var target = ConstructionCommandHelper.GetCenterEdges(fenestrationElements.OfType<ConstructionModel.Core.Surface>().ToList())
                             .Where(edge => !ProfileCombination.FromSectionInstance(edge.GetSection()).Equals(profileCombination)).ToList();
    if(target.Count == 0)
    {
      return;
    }

    var conmmand = new ChangeProfileCombinationConstructionCommand(Content.Construction, profileCombination, profileCombinationRequirement, target);
    var changeLabel = new Shared.Translations.TranslatedText(() => GlobalTranslation.Instance.Tx("Mehrteiliges Element geändert", 900, 190));
    // The command is evaluated through the base controller together with a translated label for
    // the change.
    CallOnEvaluateConstruction(conmmand, changeLabel);
  }

  #region Additional methods

  /// <summary>
  /// Builds one combo item: a label from the non-zero profile ids and a tooltip drawing of the
  /// first matching section instance. Throws when the grid payload has no glass filling.
  /// </summary>
  private ProfileSelectionItem<ProfileCombination> GenerateProfileSelectionItem(ElevationGridPayload elevationGridPayload, ProfileCombination profileCombination)
  {
    if(!elevationGridPayload.FillingAssignment.TryGetFilling(FillingType.Glass, out var filling))
    {
      throw new Exception("FillingAssignment contain no glass");
    }

    // A side fits when it has no filling or uses the payload's glass filling, compared by id.
    bool IsValid(SectionSide sectionSide) => sectionSide.Filling == null || sectionSide.Filling.Id == filling.Id;

    var suite = elevationGridPayload.SystemContainer.Suite;

    // Sections with more Favorite bits set come first, e.g. flags 0b101 (two bits) before 0b100
    // (one bit). OrderByDescending is stable, so ties keep the suite order.
    var section = suite.Item.SectionInstances
                       .OrderByDescending(section => MathUtils.CountBits((int)section.Section.Favorite))
                       .Where(section => IsValid(section.Side1) && IsValid(section.Side2))
                       .FirstOrDefault(section => profileCombination.Equals(ProfileCombination.FromSectionInstance(section)));
    var dataAccessor = suite.DataAccessorContainer.DataAccessor;
    var blocks = new List<Block>();

    // Without a matching section no blocks are loaded, and the tooltip stays empty.
    if(section != null)
    {
      var blocksTransformed = BlockTransformer.GetBlocksTransformed(dataAccessor, section.Section.BlockRefs);
      blocks.AddRange(blocksTransformed.Values);
    }

    var profileSelectionDescriptions = new List<ProfileSelectionDescription>();

    // Parts follow the order left sash profile, base profile, right sash profile. An id of zero or
    // less drops that part, so ids 12/0/15 give two descriptions.
    if(profileCombination.ProfileSide1 > 0)
    {
      var labelText = new Shared.Translations.TranslatedText(() => GlobalTranslation.Instance.Tx("Flügelprofil links#1 ", 900, 741, ":"));
      profileSelectionDescriptions.Add(Create(dataAccessor, profileCombination.ProfileSide1, labelText));
    }

    if(profileCombination.Profile > 0)
    {
      var labelText = new Shared.Translations.TranslatedText(() => GlobalTranslation.Instance.Tx("Grundprofil#1 ", 900, 740, ":"));
      profileSelectionDescriptions.Add(Create(dataAccessor, profileCombination.Profile, labelText));
    }

    if(profileCombination.ProfileSide2 > 0)
    {
      var labelText = new Shared.Translations.TranslatedText(() => GlobalTranslation.Instance.Tx("Flügelprofil rechts#1 ", 900, 742, ":"));
      profileSelectionDescriptions.Add(Create(dataAccessor, profileCombination.ProfileSide2, labelText));
    }

    var sectionBlocks = new List<Block>();

    if(section != null)
    {
      Matrix3x2 m = Matrix3x2.Identity;

      bool mirrorInstance = section.IsInstanceMirrored;
      // The two flags test different alignments. HorizontalBottomLeft gives horizontal true and
      // vertical false, HorizontalTopLeft gives horizontal false and vertical true, and any other
      // alignment sets both.
      bool horizontal = section.Section.Alignment != Alignment.HorizontalTopLeft;
      bool vertical = section.Section.Alignment != Alignment.HorizontalBottomLeft;



      // System.Numerics uses row vectors, so each factor appended to m acts after the earlier
      // ones: first a quarter turn, then a mirror across the x axis for a mirrored instance.
      if(horizontal)
      {
        m *= Matrix3x2.CreateRotation((float)(System.Math.PI * 0.5));

        if(mirrorInstance)
        {
          m *= Matrix3x2.CreateScale(1, -1);
        }
      }
      else if(vertical)
      {
        // Reached only for HorizontalTopLeft, where a mirrored instance is flipped left-right
        // instead of being rotated.
        m *= mirrorInstance ? Matrix3x2.CreateScale(-1, 1) : Matrix3x2.Identity;
      }

      // The vertical perspective adds a last flip: both axes when vertical is set, and x only for
      // HorizontalBottomLeft.
      if(_sectionPerspective == SectionPerspective.Vertical)
      {
        m *= vertical ? Matrix3x2.CreateScale(-1, -1) : Matrix3x2.CreateScale(-1, 1);
      }

      sectionBlocks = new();
      foreach(var block in blocks)
      {
        sectionBlocks.Add(block.CloneTransformed(m));
      }
    }

    // The label joins the profile names with " / " in the same side order.
    var description = string.Join(" / ", profileSelectionDescriptions.Select(description => description.ProfileName.Text).ToList());
    var profileSelectionItem = new ProfileSelectionItem<ProfileCombination>(profileCombination, profileSelectionDescriptions, description);
    // The tooltip gets the flattened elements of all transformed blocks, which is an empty list
    // when no section matched.
    profileSelectionItem.ToolTip.SetSectionBlocks(sectionBlocks.SelectMany(block => block.Elements).ToList());
    return profileSelectionItem;
  }

  private static ProfileSelectionDescription Create(IDataAccessor dataAccessor, int profileId, Shared.Translations.TranslatedText labelText)
  {
    var profile = dataAccessor.GetBlockBy(profileId);
    // Trim is passed as a delegate, so the name is trimmed each time the text is read, not here.
    var blockName = new Shared.Translations.TranslatedText(profile.Name.Trim);
    var blockDescription = new Shared.Translations.TranslatedText(profile.Description.Trim);
    return new ProfileSelectionDescription(labelText, blockName, blockDescription);
  }

  #endregion

}
