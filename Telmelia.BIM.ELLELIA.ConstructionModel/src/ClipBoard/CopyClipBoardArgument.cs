/*
 * Observer argument that ClipBoardHandler sends after a successful copy, carrying the copied
 * elements.
 */
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public sealed class CopyClipBoardArgument : ClipBoardArgument
{
    public CopyClipBoardArgument(IReadOnlyCollection<IReadableGridElement> elements) : base(elements)
    {
    }
}
