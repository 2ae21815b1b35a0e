/*
 * Observer argument that ClipBoardHandler sends after a successful paste, carrying the target
 * elements.
 */
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public sealed class PasteClipBoardArgument : ClipBoardArgument
{
    public PasteClipBoardArgument(IReadOnlyCollection<IReadableGridElement> elements) : base(elements)
    {
    }
}
