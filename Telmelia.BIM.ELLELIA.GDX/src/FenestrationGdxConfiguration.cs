/*
 * An immutable value that bundles a symbol view with three geometry simplification switches, held
 * by the section geometry converter.
 */
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

namespace Telmelia.BIM.ELLELIA.GDX;

public readonly record struct FenestrationGdxConfiguration(
    SymbolView SymbolView,
    bool SimplifyArcs,
    bool UseSimplifiedPolygons,
    bool UseSimplifiedPolygonsFallback);
