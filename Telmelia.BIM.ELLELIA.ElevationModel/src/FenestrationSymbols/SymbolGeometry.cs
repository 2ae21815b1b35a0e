/*
 * Pairs a front and a back line pattern with a symbol's polylines. SymbolFactory shares one
 * instance across several views of a SymbolDescription, and a null path is rejected.
 */
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

public sealed class SymbolGeometry
{
    public LogiKalLinePattern FrontPattern { get; }
    public LogiKalLinePattern BackPattern { get; }
    public IReadOnlyList<IReadOnlyList<Vector2>> Path { get; }

    public SymbolGeometry(LogiKalLinePattern frontPattern, LogiKalLinePattern backPattern, IReadOnlyList<IReadOnlyList<Vector2>> path)
    {
        FrontPattern = frontPattern;
        BackPattern = backPattern;
        Path = path ?? throw new ArgumentNullException(nameof(path));
    }
}
