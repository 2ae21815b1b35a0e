using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

/// <summary>
/// Command that moves the sash edges of the given surfaces onto sections whose profile on the
/// surfaces' side is the given sash profile, then re-runs the section preselection.
/// </summary>
public sealed class ChangeSashProfileConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly int _profileId;
    private readonly IReadOnlyList<Surface> _insertions;

    /// <summary>
    /// The surfaces are kept, not copied; an empty list yields no sash edges.
    /// </summary>
    public ChangeSashProfileConstructionCommand(Construction construction, int profileId, IReadOnlyList<Surface> insertions)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _profileId = profileId;
        _insertions = insertions ?? throw new ArgumentNullException(nameof(insertions));
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("ChangeSashProfile"))
        {
            // The sash edges of the surfaces, as in InsertionExtensions.SashProfile; an edge between
            // two given surfaces carries the sash profile on both of its sides.
            var sashEdges = _insertions
                .SelectMany(insertion => insertion.Edges)
                .Where(edge => edge.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.Sash))
                .Distinct()
                .ToList();

            var constructionCommandHelper = new ConstructionCommandHelper(_construction);
            if (!constructionCommandHelper.TryApplyBestSectionBy(FilterSectionMatchingSashProfile, sashEdges, out HashSet<Edge> affectedEdges))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to apply section.");
                return ChangeInformationType.Failed;
            }

            if (affectedEdges.Count == 0)
            {
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Unchanged;
            }

            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction);
            // A side is pinned only if it borders a given surface; the other side of a sash edge
            // is left to the preselection.
            foreach (Edge edge in sashEdges)
            {
                if (IsGivenSurface(edge.SurfaceSide1))
                {
                    preselectionWorkloadFactory.ProfilesSide1.TryAdd(edge.UniqueIdentifier, _profileId);
                }

                if (IsGivenSurface(edge.SurfaceSide2))
                {
                    preselectionWorkloadFactory.ProfilesSide2.TryAdd(edge.UniqueIdentifier, _profileId);
                }

                // Read after the new section was applied. The filter keeps the profile type equal,
                // so this is the type the edge had before.
                preselectionWorkloadFactory.ProfileTypes.TryAdd(edge.UniqueIdentifier, edge.GetSection().Section.GetTypeOfProfile());
                preselectionWorkloadFactory.StartItems.Add(edge.UniqueIdentifier);
            }

            // The remaining edges only pin their current profile type.
            foreach (Edge edge in _construction.RootGrid.Elements.OfType<Edge>().Except(sashEdges))
            {
                preselectionWorkloadFactory.ProfileTypes.TryAdd(edge.UniqueIdentifier, edge.GetSection().Section.GetTypeOfProfile());
            }

            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkloadFactory.Create());
            IReadOnlyList<Configurator> configurators = preselectionConfigurations.ChangeProfiles();

            if (!constructionCommandHelper.ExecutePreselection(configurators))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.");
                return ChangeInformationType.Failed;
            }

            // Runs only on the changed path; the unchanged return commits without it.
            _construction.Size.ValidateConstraints();
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }

    private bool IsGivenSurface(Surface? surface) => surface is not null && _insertions.Contains(surface);

    /// <summary>
    /// Candidate filter: sash types, fillings and profile type equal the edge's current section,
    /// and each side that holds a given surface has the requested sash profile.
    /// </summary>
    private bool FilterSectionMatchingSashProfile(Edge currentEdge, SectionInstance possibleSection)
    {
        var section = currentEdge.GetSection();
        var sashTypes = section.Side1.Sashtype == possibleSection.Side1.Sashtype && section.Side2.Sashtype == possibleSection.Side2.Sashtype;
        var fillings = section.Side1.Filling == possibleSection.Side1.Filling && section.Side2.Filling == possibleSection.Side2.Filling;
        var profileType = section.Section.GetTypeOfProfile() == possibleSection.Section.GetTypeOfProfile();
        // A side without a given surface, including a null side, accepts any profile.
        var profileSide1 = !IsGivenSurface(currentEdge.SurfaceSide1) || possibleSection.Side1.Profile == _profileId;
        var profileSide2 = !IsGivenSurface(currentEdge.SurfaceSide2) || possibleSection.Side2.Profile == _profileId;
        return sashTypes && fillings && profileType && profileSide1 && profileSide2;
    }
}
