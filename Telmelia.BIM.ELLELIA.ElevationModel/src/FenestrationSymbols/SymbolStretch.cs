/*
 * Two stretch modes for symbols: proportional and anti-proportional.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

public enum SymbolStretch
{
	Proportional,
	AntiProportional
}
