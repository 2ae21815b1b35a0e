/*
 * Switches a set of edges to a portal section with a given profile id, then lets preselection
 * re-pick sections for the rest of the grid. Execute first asks ConstructionCommandHelper to
 * apply, to each requested edge, a section that FilterSectionMatchingProfiles accepts. It then
 * pins the requested profile on those edges in a PreselectionWorkloadFactory and passes every
 * other edge's current profile type before running the configurators from ChangeProfiles. All of
 * this happens in one scoped transaction, which is discarded on failure and committed otherwise.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class ChangeBaseProfileConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly int _profileId;
    private readonly IReadOnlyList<Edge> _edges;

    public ChangeBaseProfileConstructionCommand(Construction construction, int profileId, IReadOnlyList<Edge> edges)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _profileId = profileId;
        _edges = edges ?? throw new ArgumentNullException(nameof(edges));
    }

    public ChangeInformationType Execute()
    {
        // Every return inside this scope either commits or discards the transaction first.
        using (_construction.TransactionHandler.CreateScoped("ChangeBaseProfile"))
        {
            var constructionCommandHelper = new ConstructionCommandHelper(_construction);
            if (!constructionCommandHelper.TryApplyBestSectionBy(FilterSectionMatchingProfiles, _edges,
                    out HashSet<Edge> affectedEdges))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to apply section.");
                return ChangeInformationType.Failed;
            }

            // An empty affectedEdges set is treated as no change, so the transaction is committed
            // and preselection is skipped.
            if (affectedEdges.Count == 0)
            {
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Unchanged;
            }

            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction);
            // Each requested edge is fixed to _profileId as a portal profile, with bottom
            // configuration and double casement set to 0. Each one also becomes a start item of
            // the preselection.
            foreach (Edge edge in _edges)
            {
                preselectionWorkloadFactory.Profiles.TryAdd(edge.UniqueIdentifier, _profileId);
                preselectionWorkloadFactory.ProfileTypes.TryAdd(edge.UniqueIdentifier, TypeOfProfile.PortalProfile);
                preselectionWorkloadFactory.BottomConfigurations.TryAdd(edge.UniqueIdentifier, 0);
                preselectionWorkloadFactory.DoubleCasements.TryAdd(edge.UniqueIdentifier, 0);
                preselectionWorkloadFactory.StartItems.Add(edge.UniqueIdentifier);
            }

            // For every other edge in the root grid, only its current profile type is passed in.
            // No profile, bottom configuration or double casement is set for these edges, and none
            // of them is a start item.
            var availableProfileEdges = _construction.RootGrid.Elements.OfType<Edge>().Except(_edges);
            foreach (var availableProfileEdge in availableProfileEdges)
            {
                var section = availableProfileEdge.GetSection();
                preselectionWorkloadFactory.ProfileTypes.TryAdd(availableProfileEdge.UniqueIdentifier, section.Section.GetTypeOfProfile());
            }

            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkloadFactory.Create());
            IReadOnlyList<Configurator> configurators = preselectionConfigurations.ChangeProfiles();

            if (!constructionCommandHelper.ExecutePreselection(configurators))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.");
                return ChangeInformationType.Failed;
            }

            // Size constraints are checked only after preselection has assigned the final
            // sections, and before the commit.
            _construction.Size.ValidateConstraints();
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }

    /// <summary>
    /// Accepts a candidate only when both of its sides keep the edge's current sash type and
    /// filling, and it is a portal section with the requested profile id.
    /// </summary>
    private bool FilterSectionMatchingProfiles(Edge currentEdge, SectionInstance possibleSection)
    {
        var section = currentEdge.GetSection();
        var sashtypesSide1 = section.Side1.Sashtype == possibleSection.Side1.Sashtype;
        var sashtypesSide2 = section.Side2.Sashtype == possibleSection.Side2.Sashtype;
        var fillingTypes = section.Side1.Filling == possibleSection.Side1.Filling;
        var fillingTypesSide2 = section.Side2.Filling == possibleSection.Side2.Filling;
        return sashtypesSide1 && sashtypesSide2 && fillingTypes && fillingTypesSide2 && possibleSection.Section.Profile == _profileId && possibleSection.Section.GetTypeOfProfile() == TypeOfProfile.PortalProfile;
    }
}
