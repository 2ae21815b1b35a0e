/*
 * Base for checking whether a selection can be copied and capturing it as a ClipBoardItem;
 * ClipBoardHandler calls CanCreateFrom before CreateFrom.
 */
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public abstract class ClipBoardItemFactory
{
    public abstract bool CanCreateFrom(Construction construction, IReadOnlyCollection<IReadableGridElement> elements);

    public abstract ClipBoardItem CreateFrom(Construction construction, IReadOnlyCollection<IReadableGridElement> elements);
}
