/*
 * Applies a profile combination to a non-empty list of edges, then rebalances the grid through
 * preselection. For each edge, Execute collects the suite's sections for the edge's alignment that
 * keep its sash types and fillings and satisfy the requirement. Among these it prefers candidates
 * equal to the requested combination and breaks ties by rating against the current section. The
 * winner is set on the edge only if it differs in section id or mirroring. Only the parts flagged
 * in ProfileCombinationRequirement are pinned for these edges, other edges carry over their
 * profile type, bottom profile and double casement side, and failure discards the single scoped
 * transaction.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class ChangeProfileCombinationConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly ProfileCombination _profileCombination;
    private readonly ProfileCombinationRequirement _profileCombinationRequirement;
    private readonly IReadOnlyList<Edge> _edges;

    public ChangeProfileCombinationConstructionCommand(
        Construction construction,
        ProfileCombination profileCombination,
        ProfileCombinationRequirement profileCombinationRequirement,
        IReadOnlyList<Edge> edges)
    {
        if (edges == null)
        {
            throw new ArgumentNullException(nameof(edges));
        }

        // An empty edge list is rejected here, so Execute always has at least one edge to process.
        if (edges.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(edges));
        }

        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _profileCombination = profileCombination;
        _profileCombinationRequirement = profileCombinationRequirement;
        _edges = edges;
    }

    /// <summary>
    /// Changes the profile and profile type.
    /// </summary>
    /// <returns>Unchanged if the initiated change does not change any section of the given edges.</returns>
    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("ApplyProfileCombination"))
        {
            Suite elevationSuite = _construction.ElevationGridPayload.SystemContainer.Suite.Item;
            List<Edge> affectedEdges = new();
            foreach (var edge in _edges)
            {
                SectionInstance section = edge.GetSection();
                var relationship = new SectionInstanceRelationship(section);

                // OrderBy on a bool sorts false first, so candidates equal to the requested
                // combination come before all others. ThenByDescending then ranks them by
                // relationship.Rate. For example, candidates A (matches, rate 2), B (matches, rate
                // 5) and C (no match, rate 9) sort as B, A, C, so B wins.
                SectionInstance? possibleSection = elevationSuite
                    .GetSections(edge.GetAlignment(), possibleSection => FilterSectionMatchingProfiles(edge, possibleSection))
                    .SelectMany(sections => sections.Value)
                    .OrderBy(candidate => !_profileCombination.Equals(ProfileCombination.FromSectionInstance(candidate)))
                    .ThenByDescending(relationship.Rate)
                    .FirstOrDefault();

                // One edge with no admissible section fails the whole command and discards the
                // sections already set on earlier edges.
                if (possibleSection == null)
                {
                    _construction.TransactionHandler.Discard();
                    LoggerSingleton.Instance.AddMessage("Unable to apply section.");
                    return ChangeInformationType.Failed;
                }

                // When the section id and mirroring are both unchanged, the edge already holds
                // this section. Its payload is left untouched and it does not count as affected.
                if (section.Section.Id != possibleSection.Section.Id || section.IsInstanceMirrored != possibleSection.IsInstanceMirrored)
                {
                    edge.SetPayload(new SectionGridPayload(possibleSection));
                    affectedEdges.Add(edge);
                }
            }

            // When no edge needed a new section, the transaction is committed as Unchanged and
            // preselection is not run.
            if (affectedEdges.Count == 0)
            {
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Unchanged;
            }

            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction);
            // Each flag in the requirement decides whether that part of the combination gets an
            // entry for the edge; unflagged parts get none. Every requested edge becomes a start
            // item regardless of the flags.
            foreach (Edge edge in _edges)
            {
                if (_profileCombinationRequirement.RequiredProfile)
                {
                    preselectionWorkloadFactory.Profiles.TryAdd(edge.UniqueIdentifier, _profileCombination.Profile);
                }

                if (_profileCombinationRequirement.RequiredProfileSide1)
                {
                    preselectionWorkloadFactory.ProfilesSide1.TryAdd(edge.UniqueIdentifier, _profileCombination.ProfileSide1);
                }

                if (_profileCombinationRequirement.RequiredProfileSide2)
                {
                    preselectionWorkloadFactory.ProfilesSide2.TryAdd(edge.UniqueIdentifier, _profileCombination.ProfileSide2);
                }

                if (_profileCombinationRequirement.RequiredProfileType)
                {
                    preselectionWorkloadFactory.ProfileTypes.TryAdd(edge.UniqueIdentifier, _profileCombination.ProfileType);
                }

                if (_profileCombinationRequirement.RequiredBottomConfiguration)
                {
                    preselectionWorkloadFactory.BottomConfigurations.TryAdd(edge.UniqueIdentifier, _profileCombination.BottomConfiguration);
                }

                if (_profileCombinationRequirement.RequiredDoubleCasement)
                {
                    preselectionWorkloadFactory.DoubleCasements.TryAdd(edge.UniqueIdentifier, _profileCombination.DoubleCasement);
                }

                preselectionWorkloadFactory.StartItems.Add(edge.UniqueIdentifier);
            }

            // Edges outside the request pass in their current profile type, bottom profile and
            // double casement side, but they are not start items.
            var availableProfileEdges = _construction.RootGrid.Elements.OfType<Edge>().Except(_edges);
            foreach (Edge availableProfileEdge in availableProfileEdges)
            {
                SectionInstance section = availableProfileEdge.GetSection();
                preselectionWorkloadFactory.ProfileTypes.TryAdd(availableProfileEdge.UniqueIdentifier, section.Section.GetTypeOfProfile());
                preselectionWorkloadFactory.BottomConfigurations.TryAdd(availableProfileEdge.UniqueIdentifier, section.Section.BottomProfile);
                preselectionWorkloadFactory.DoubleCasements.TryAdd(availableProfileEdge.UniqueIdentifier, section.InstanceDoubleCasementSide());
            }

            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkloadFactory.Create());
            IReadOnlyList<Configurator> configurators = preselectionConfigurations.ChangeProfiles();

            if (!new ConstructionCommandHelper(_construction).ExecutePreselection(configurators))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.");
                return ChangeInformationType.Failed;
            }

            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }

    /// <summary>
    /// Accepts a candidate only when both of its sides keep the edge's current sash type and
    /// filling, and the requirement's Matches check passes for the requested combination against
    /// the candidate's combination.
    /// </summary>
    private bool FilterSectionMatchingProfiles(Edge currentEdge, SectionInstance possibleSection)
    {
        SectionInstance section = currentEdge.GetSection();
        var sashtypesSide1 = section.Side1.Sashtype == possibleSection.Side1.Sashtype;
        var sashtypesSide2 = section.Side2.Sashtype == possibleSection.Side2.Sashtype;
        var fillingTypes = section.Side1.Filling == possibleSection.Side1.Filling;
        var fillingTypesSide2 = section.Side2.Filling == possibleSection.Side2.Filling;
        return sashtypesSide1 && sashtypesSide2 && fillingTypes && fillingTypesSide2 && _profileCombinationRequirement.Matches(_profileCombination, ProfileCombination.FromSectionInstance(possibleSection));
    }
}
