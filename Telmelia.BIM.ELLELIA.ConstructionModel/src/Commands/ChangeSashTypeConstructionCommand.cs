using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

/// <summary>
/// Command that gives the given surfaces a new sash type and lets the section preselection find
/// sections for their edges that fit it.
/// </summary>
public sealed class ChangeSashTypeConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly SashType _sashType;
    private readonly IReadOnlyList<Surface> _insertions;

    public ChangeSashTypeConstructionCommand(Construction construction, SashType sashType, IReadOnlyList<Surface> insertions)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _sashType = sashType;
        _insertions = insertions ?? throw new ArgumentNullException(nameof(insertions));
    }

    public ChangeInformationType Execute()
    {
        ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;

        using (_construction.TransactionHandler.CreateScoped("ChangeInsertionSashType"))
        {
            Suite suite = elevationGridPayload.SystemContainer.Suite.Item;

            bool anyChange = false;
            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction);
            // Surfaces that already have the sash type are skipped, and Distinct drops repeated
            // surfaces.
            foreach (Surface insertion in _insertions.Where(item => item.GetSashType() != _sashType).Distinct())
            {
                anyChange = true;
                // The new sash type is required, so no configurator resets it to a default.
                preselectionWorkloadFactory.SashTypes.TryAdd(insertion.UniqueIdentifier, _sashType);
                insertion.UpdatePayload((InsertionGridPayload payload) => payload with { SashType = _sashType });

                // A double casement belongs to the former sash types, so its edges are reset.
                foreach (Edge edge in insertion.Edges.Where(edge => edge.GetPayload<SectionGridPayload>().IsProfileCategory(TypeOfProfile.DoubleCasement)))
                {
                    preselectionWorkloadFactory.DoubleCasements.TryAdd(edge.UniqueIdentifier, 0);
                }
            }

            if (!anyChange)
            {
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Unchanged;
            }

            // The preselection starts from the edges of the given surfaces.
            foreach (Edge edge in _insertions.SelectMany(item => item.Edges).Distinct())
            {
                preselectionWorkloadFactory.StartItems.Add(edge.UniqueIdentifier);
            }

            var defaultSashTypeGlass = suite.GetDefaultSashType(elevationGridPayload.FillingAssignment.Glass).AsDataBaseType();
            var defaultSashTypePanel = suite.GetDefaultSashType(elevationGridPayload.FillingAssignment.Panel).AsDataBaseType();
            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkloadFactory.Create());
            IReadOnlyList<Configurator> configurators = preselectionConfigurations.ChangeSashType(defaultSashTypeGlass, defaultSashTypePanel);

            if (!new ConstructionCommandHelper(_construction).ExecutePreselection(configurators))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.");
                return ChangeInformationType.Failed;
            }

            _construction.Size.ValidateConstraints();
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }
}
