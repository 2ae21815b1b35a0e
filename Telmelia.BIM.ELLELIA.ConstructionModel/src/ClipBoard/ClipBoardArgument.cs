/*
 * Abstract base for clipboard payloads that carries a read-only collection of grid elements and
 * rejects a null collection when constructed.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public abstract class ClipBoardArgument
{
    public IReadOnlyCollection<IReadableGridElement> Elements { get; }

    protected ClipBoardArgument(IReadOnlyCollection<IReadableGridElement> elements)
    {
        Elements = elements ?? throw new ArgumentNullException(nameof(elements));
    }
}
