/*
 * Sets one filling type on a chosen list of surfaces. Execute looks up the filling that the
 * current filling assignment holds for that type, and fails without opening a transaction if there
 * is none. Inside a scoped transaction it checks that the suite offers a profile for each surface
 * whose filling type differs, updates that surface, and records the new filling in a
 * PreselectionWorkloadFactory. It then reruns preselection for the edges of all given surfaces,
 * keeping their current profile type, bottom profile and double casement side. Any failure
 * discards the transaction.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class ChangeFillingTypeConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly FillingType _fillingType;
    private readonly IReadOnlyList<Surface> _insertions;

    public ChangeFillingTypeConstructionCommand(Construction construction, FillingType fillingType, IReadOnlyList<Surface> insertions)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _fillingType = fillingType;
        _insertions = insertions ?? throw new ArgumentNullException(nameof(insertions));
    }

    public ChangeInformationType Execute()
    {
        ElevationGridPayload elevationGridPayload = _construction.ElevationGridPayload;
        if (!elevationGridPayload.FillingAssignment.TryGetFilling(_fillingType, out Filling filling))
        {
            LoggerSingleton.Instance.AddMessage($"No equivalent filling with the corresponding filling type '{_fillingType}' found.");
            return ChangeInformationType.Failed;
        }

        using (_construction.TransactionHandler.CreateScoped("ChangeInsertionFillingType"))
        {
            Suite suite = elevationGridPayload.SystemContainer.Suite.Item;

            bool anyChange = false;
            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction);
            // Surfaces that already have the target type are skipped, and Distinct drops repeated
            // entries in the input list.
            foreach (Surface insertion in _insertions.Where(item => item.GetFilling().FillingType != filling.FillingType).Distinct())
            {
                // If any one surface has no possible profile for the new filling, the whole
                // command fails. This discards payload updates already made to earlier surfaces.
                if (insertion.PossibleFillingProfiles(suite, filling).Count == 0)
                {
                    _construction.TransactionHandler.Discard();
                    LoggerSingleton.Instance.AddMessage("No possible profiles with the appropriate filling type found.");
                    return ChangeInformationType.Failed;
                }

                anyChange = true;
                preselectionWorkloadFactory.Fillings.TryAdd(insertion.UniqueIdentifier, filling);
                insertion.UpdatePayload((InsertionGridPayload payload) => payload with { Filling = filling });
            }

            // If every surface already had the target type, nothing was written, and the empty
            // transaction is committed as Unchanged.
            if (!anyChange)
            {
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Unchanged;
            }

            // Edges come from every given surface, including skipped ones. An edge that appears in
            // more than one surface is visited once per surface.
            foreach (Edge edge in _insertions.SelectMany(item => item.Edges))
            {
                SectionInstance section = edge.GetPayload<SectionGridPayload>().SectionInstance;
                Guid uniqueIdentifier = edge.UniqueIdentifier;
                preselectionWorkloadFactory.ProfileTypes.TryAdd(uniqueIdentifier, section.Section.GetTypeOfProfile());
                preselectionWorkloadFactory.BottomConfigurations.TryAdd(uniqueIdentifier, section.Section.BottomProfile);
                preselectionWorkloadFactory.DoubleCasements.TryAdd(uniqueIdentifier, section.InstanceDoubleCasementSide());
                preselectionWorkloadFactory.StartItems.Add(uniqueIdentifier);
            }

            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkloadFactory.Create());
            IReadOnlyList<Configurator> configurators = preselectionConfigurations.ChangeFillingType();

            if (!new ConstructionCommandHelper(_construction).ExecutePreselection(configurators))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.");
                return ChangeInformationType.Failed;
            }

            // Size constraints are checked after preselection has assigned sections to the
            // affected edges, and before the commit.
            _construction.Size.ValidateConstraints();
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }
}
