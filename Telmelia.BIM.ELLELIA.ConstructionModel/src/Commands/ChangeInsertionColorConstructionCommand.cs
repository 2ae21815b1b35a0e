/*
 * Applies one set of color overrides to the insertion payload of each given surface inside a
 * scoped transaction. It always reports Changed, even for an empty list or when the overrides
 * already match. No preselection or constraint check runs.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class ChangeInsertionColorConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly Coloring.ColorOverrides _colorOverrides;
    private readonly IReadOnlyList<Surface> _insertions;

    public ChangeInsertionColorConstructionCommand(Construction construction, Coloring.ColorOverrides colorOverrides, IReadOnlyList<Surface> insertions)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _colorOverrides = colorOverrides ?? throw new ArgumentNullException(nameof(colorOverrides));
        _insertions = insertions ?? throw new ArgumentNullException(nameof(insertions));
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("ChangeInsertionColor"))
        {
            foreach (Surface insertion in _insertions)
            {
                // The with-expression replaces only ColorOverrides, and every surface receives the
                // same _colorOverrides value.
                insertion.UpdatePayload((InsertionGridPayload payload) => payload with { ColorOverrides = _colorOverrides });
            }

            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }
}
