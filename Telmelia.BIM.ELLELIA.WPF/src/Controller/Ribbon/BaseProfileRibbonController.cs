/*
 * Fills a ribbon combo with base-profile choices for the selected edges and turns the user's pick
 * into a construction command. Recreation stores the section perspective and then runs the normal
 * update. An update takes the selected edges whose section is a base profile. From them it derives
 * a context value and a list of profiles shared by those edges, and hands both to
 * SectionItemHelper. A suite containing lift-and-slide gets an empty list instead. When the
 * selection changes, the selected edges are read again and passed with the chosen profile to
 * ChangeBaseProfileConstructionCommand.
 */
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
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

public sealed class BaseProfileRibbonController : RibbonController<RibbonCombo<ProfileSelectionItem<int>>>
{
    /// <summary>
    /// Assigned only in OnRecreateControlContent, so updates before the first recreation pass the
    /// field's default value to SectionItemHelper.
    /// </summary>
    private SectionPerspective _sectionPerspective;

    public BaseProfileRibbonController(RibbonControllerContent content, RibbonCombo<ProfileSelectionItem<int>> control) : base(content, control) { }

    protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
    {
        _sectionPerspective = recreationData.SectionPerspective;
        // Recreation ends with the same refresh as an ordinary update, so the new perspective is
        // used at once.
        OnUpdateControlContent();
    }

    protected override void OnUpdateControlContent()
    {
        List<Edge>       edges = GetSelectedEdges();
        var              suite = Content.Construction.ElevationGridPayload.SystemContainer.Suite;
            
        // Lift-and-slide suites get an empty item list and a null context, and the method returns
        // before the edges' profiles are examined.
        if (suite.Item.SuiteContent.ContainsLiftAndSlide)
        {
            SectionItemHelper.SetComboProfileSelectionItems(Control, new List<ProfileSelectionItem<int>>(), null);
            return;
        }

        // Collects the current base profile number of each selected edge and reduces them with
        // UniqueOrDefault. If that yields null, the context becomes -1.
        int contextValue =
            edges.Select(edge => edge.GetPayload<SectionGridPayload>().SectionInstance)
                 .Where(sectionInstance => sectionInstance.Section.GetTypeOfProfile() == TypeOfProfile.Base)
                 .Select(sectionInstance => (int?)sectionInstance.Section.Profile)
                 .UniqueOrDefault() ?? -1;

        // Each edge contributes the base profile numbers its suite allows, and IntersectMany
        // combines these per-edge lists into the list offered in the combo.
        List<int> commonProfiles =
            edges.Select(edge => GetPossibleProfiles(edge, suite)).IntersectMany();

        SectionItemHelper.CreateComboSingleProfileSelectionItems(Content.Construction, Control, commonProfiles, contextValue, _sectionPerspective);
    }

    private List<Edge> GetSelectedEdges()
    {
        // Edges whose current section is not a base profile are dropped, so they are neither shown
        // nor changed by a pick.
        return Content.StatusHandler.Get(StatusType.Selected).GetAffectedData<Edge>()
                      .Where(edge => edge.GetSection().Section.GetTypeOfProfile() == TypeOfProfile.Base)
                      .ToList();
    }

    private static List<int> GetPossibleProfiles(Edge edge, DataAccessorContainerItem<Suite> suite)
    {
        // GetSections yields groups keyed by profile type. Only the base group is kept and
        // flattened to profile numbers, with duplicates left in.
        return edge.GetSections(suite.Item)
                   .Where(profile => profile.Key == TypeOfProfile.Base)
                   .SelectMany(profile => profile.Value)
                   .Select(sectionInstance => sectionInstance.Section.Profile)
                   .ToList();
    }

    protected override void OnRegisterControlEvents()
    {
        Control.OnSelectedItemChanged += OnSelectedItemChanged;
    }

    protected override void OnUnregisterControlEvents()
    {
        Control.OnSelectedItemChanged -= OnSelectedItemChanged;
    }

    private void OnSelectedItemChanged(object sender, Telmelia.BIM.Shared.MVVM.ObjectInterchangedArguments<ProfileSelectionItem<int>> e)
    {
        // A null replacing item (nothing picked) issues no command.
        if (e.ReplacingObject == null) return;

        // The selection is read again at event time rather than reused from the last update, so
        // the command acts on the edges selected now.
        List<Edge> edges = GetSelectedEdges();

        ChangeBaseProfileConstructionCommand command = new(Content.Construction, e.ReplacingObject.Profile, edges);

        CallOnEvaluateConstruction(command, new Shared.Translations.TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Grundprofil gewechselt")));
    }
}
