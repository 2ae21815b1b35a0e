/*
 * Removes double casements around a set of center edges inside one scoped transaction. For each
 * center edge, the edges shared by its two side surfaces whose section has a positive
 * DoubleCasement value go to the helper for removal. The edges collected this way become start
 * items of a preselection run that assigns sections. Any failure discards the transaction, logs a
 * message and returns Failed. Otherwise size constraints are validated, the transaction is
 * committed and Changed is returned.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands
{
    public sealed class RemoveDoubleCasementConstructionCommand : IConstructionCommand
    {
        private readonly Construction _construction;

        private readonly IReadOnlyList<Edge> _centerEdges;

        public RemoveDoubleCasementConstructionCommand(Construction construction, IReadOnlyList<Edge> centerEdges)
        {
            ArgumentNullException.ThrowIfNull(centerEdges);
            // Empty lists are rejected here, so Execute always handles at least one center edge.
            if (centerEdges.Count == 0)
            {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(centerEdges));
            }

            _construction = construction is not null ? construction : throw new ArgumentNullException(nameof(construction));
            _centerEdges = centerEdges;
        }

        public ChangeInformationType Execute()
        {
            using (_construction.TransactionHandler.CreateScoped("RemoveDoubleCasement"))
            {
                HashSet<Edge> selectedEdges = [];
                ConstructionCommandHelper constructionCommandHelper = new(_construction);
                foreach (Edge centerEdge in _centerEdges)
                {
                    List<Edge> sharedEdges = InsertionExtensions.SharingEdges(new List<Surface> { centerEdge.SurfaceSide1, centerEdge.SurfaceSide2 });
                    List<Edge> doubleCasementEdges = [.. sharedEdges.Where((Edge edge) => edge.GetSection().Section.DoubleCasement > 0)];
                    // One failed removal discards the whole transaction, so removals already done
                    // for earlier center edges are not committed either.
                    if (!constructionCommandHelper.TryRemoveDoubleCasement(doubleCasementEdges))
                    {
                        _construction.TransactionHandler.Discard();
                        LoggerSingleton.Instance.AddMessage("It was not possible to remove doubleCasement.");
                        return ChangeInformationType.Failed;
                    }

                    // A set is used because neighbouring center edges can share the same
                    // double-casement edge, which then starts preselection only once.
                    selectedEdges.UnionWith(doubleCasementEdges);
                }

                PreselectionWorkloadFactory preselectionWorkload = PreselectionWorkloadFactory.CreateInstance(_construction, false);
                preselectionWorkload.StartItems.AddRange(selectedEdges.Select((Edge edge) => edge.UniqueIdentifier));
                IReadOnlyList<Configurator> configurators = new PreselectionConfigurations(preselectionWorkload.Create()).RemoveDoubleCasement();
                if (!constructionCommandHelper.ExecutePreselection(configurators))
                {
                    _construction.TransactionHandler.Discard();
                    LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.");
                    return ChangeInformationType.Failed;
                }

                // Constraints are checked after sections are reassigned and before the commit.
                _construction.Size.ValidateConstraints();
                _construction.TransactionHandler.Commit();
                return ChangeInformationType.Changed;
            }
        }
    }
}
