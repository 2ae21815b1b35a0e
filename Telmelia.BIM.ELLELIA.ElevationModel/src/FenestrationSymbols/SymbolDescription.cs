/*
 * Holds the symbol geometry for each view, keyed by view, with the sash type it was built for;
 * SymbolFactory builds it, and a null map is rejected.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

public sealed class SymbolDescription
{
    public SashType SashType { get; }
    public IReadOnlyDictionary<SymbolView, SymbolGeometry> SymbolGeometry { get; }

    public SymbolDescription(SashType sashType, IReadOnlyDictionary<SymbolView, SymbolGeometry> symbolGeometry)
    {
        SashType = sashType;
        this.SymbolGeometry = symbolGeometry ?? throw new ArgumentNullException(nameof(symbolGeometry));
    }
}
