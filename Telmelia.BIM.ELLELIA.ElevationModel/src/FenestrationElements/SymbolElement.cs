/*
 * Pairs a fenestration symbol description with the layer data and sash type it is drawn with, and
 * passes the origin on to the base element.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using System;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public sealed class SymbolElement : FenestrationElement
{
    public LayerData LayerData { get; }
    public SashType SashType { get; }
    public SymbolDescription SymbolDescription { get; }

    public SymbolElement(FenestrationElementOrigin origin, LayerData layerData, SashType sashType, SymbolDescription symbolDescription) : base(origin)
    {
        // Layer data and symbol description are required and throw on null, while the sash type is
        // stored as given.
        LayerData = layerData ?? throw new ArgumentNullException(nameof(layerData));
        SashType = sashType;
        SymbolDescription = symbolDescription ?? throw new ArgumentNullException(nameof(symbolDescription));
    }
}
