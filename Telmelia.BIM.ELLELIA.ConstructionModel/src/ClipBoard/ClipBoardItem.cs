/*
 * Base for a copied clipboard entry: it records the suite of the construction it was copied from,
 * and subclasses decide whether a paste target fits and build the command that applies the copied
 * values.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public abstract class ClipBoardItem
{
    protected ClipBoardItem(DataAccessorContainerItem<Suite> suite)
    {
        Suite = suite ?? throw new ArgumentNullException(nameof(suite));
    }

    public DataAccessorContainerItem<Suite> Suite { get; }
    public abstract bool CanCreateCommand(Construction construction, IReadOnlyCollection<IReadableGridElement> elements);

    public abstract IConstructionCommand CreateCommand(Construction construction, IReadOnlyCollection<IReadableGridElement> elements);
}
