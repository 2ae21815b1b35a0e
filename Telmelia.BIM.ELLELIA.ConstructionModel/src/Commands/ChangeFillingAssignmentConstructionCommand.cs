/*
 * Replaces the construction's filling assignment and brings every surface's filling in line with
 * it. Execute returns Unchanged without opening a transaction when the assignment is already the
 * current one. Otherwise it writes the new assignment into the elevation payload and reruns
 * preselection over all edges, keeping each edge's profile type, bottom profile and double
 * casement side. It then gives each surface the filling the new assignment holds for that
 * surface's current filling type. A ChangedFilling notification is raised before each commit, and
 * failures discard the transaction.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class ChangeFillingAssignmentConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly FillingAssignment _fillingAssignment;

    public ChangeFillingAssignmentConstructionCommand(Construction construction, FillingAssignment fillingAssignment)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _fillingAssignment = fillingAssignment ?? throw new ArgumentNullException(nameof(fillingAssignment));
    }

    public ChangeInformationType Execute()
    {
        ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;
        // This check runs before the transaction is created, so an identical assignment opens no
        // scope and records nothing.
        if (elevationGridPayload.FillingAssignment == _fillingAssignment)
        {
            return ChangeInformationType.Unchanged;
        }

        using (_construction.TransactionHandler.CreateScoped("ChangeFillingAssignment"))
        {
            // The with-expression copies the elevation payload and replaces only
            // FillingAssignment.
            _construction.ElevationGridPayload = elevationGridPayload with { FillingAssignment = _fillingAssignment };
            IReadOnlyCollection<IReadableGridElement> elements = _construction.RootGrid.Elements;
            var insertions = elements.OfType<Surface>().ToList();
            // With no surfaces there is nothing to refill, so only the payload change is notified
            // and committed, and the result is Changed.
            if (insertions.Count == 0)
            {
                _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedFilling, _construction.RootGrid));
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Changed;
            }

            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction);
            // Each edge keeps its current profile type, bottom profile and double casement side as
            // constraints while preselection re-picks its section.
            foreach (Edge edge in elements.OfType<Edge>())
            {
                SectionInstance section = edge.GetSection();
                Guid uniqueIdentifier = edge.UniqueIdentifier;
                preselectionWorkloadFactory.ProfileTypes.TryAdd(uniqueIdentifier, section.Section.GetTypeOfProfile());
                preselectionWorkloadFactory.BottomConfigurations.TryAdd(uniqueIdentifier, section.Section.BottomProfile);
                preselectionWorkloadFactory.DoubleCasements.TryAdd(uniqueIdentifier, section.InstanceDoubleCasementSide());
                preselectionWorkloadFactory.StartItems.Add(uniqueIdentifier);
            }

            preselectionWorkloadFactory.StartItems.AddRange(elements.OfType<Edge>().Select(edge => edge.UniqueIdentifier));

            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkloadFactory.Create());
            IReadOnlyList<Configurator> configurators = preselectionConfigurations.ChangeFillingAssigment();

            if (!new ConstructionCommandHelper(_construction).ExecutePreselection(configurators))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to change the filling.");
                return ChangeInformationType.Failed;
            }

            // Surfaces are refilled only after preselection has succeeded, keyed by their current
            // filling type. For example, a surface with Glazing receives the new assignment's
            // Glazing filling.
            foreach (Surface insertion in insertions)
            {
                FillingType fillingType = insertion.GetFilling().FillingType;
                if (_fillingAssignment.TryGetFilling(fillingType, out Filling filling))
                {
                    insertion.UpdatePayload((InsertionGridPayload payload) => payload with { Filling = filling });
                }
                else if (fillingType == FillingType.Glazing)
                {
                    // A missing glazing entry throws instead of returning Failed.
                    throw new Exception("FillingAssignment contains no glass");
                }
                else
                {
                    // Any other filling type missing from the new assignment discards all changes,
                    // including the new assignment itself, and returns Failed.
                    _construction.TransactionHandler.Discard();
                    LoggerSingleton.Instance.AddMessage("Unable to change the filling.");
                    return ChangeInformationType.Failed;
                }
            }

            // Constraints are validated after every surface has its new filling and before the
            // notification and commit.
            _construction.Size.ValidateConstraints();

            _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedFilling, _construction.RootGrid));
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }
}
