/*
 * Runs a list of construction commands in order under one outer transaction scope. The first
 * command that returns Failed stops the rest; the scope is then discarded and Failed returned.
 * Otherwise it commits and returns Changed, which also happens for an empty list.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class GroupConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly IReadOnlyList<IConstructionCommand> _commands;

    public GroupConstructionCommand(Construction construction, IReadOnlyList<IConstructionCommand> commands)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _commands = commands ?? throw new ArgumentNullException(nameof(commands));
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("Execute group of constructionCommands"))
        {
            foreach (var constructionCommand in _commands)
            {
                // Commands after a failing one are never executed.
                if (constructionCommand.Execute() == ChangeInformationType.Failed)
                {
                    _construction.TransactionHandler.Discard();
                    return ChangeInformationType.Failed;
                }
            }
            
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }
}
