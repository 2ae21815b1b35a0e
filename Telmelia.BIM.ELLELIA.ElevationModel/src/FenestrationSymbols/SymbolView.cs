namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

/// <summary>
/// Explicit values; keep them fixed if they are stored or compared as numbers.
/// </summary>
public enum SymbolView
{
	HandleBasedEurope = 0,
	HingeBasedUk = 1,
	HandleBasedUsa = 2,
	HingeBasedUsa = 3,
	HingeBasedAustralia = 4,

	// Names 023 (InsertionTypeRibbonController) uses for the English, hinge-based views.
	English = HingeBasedUk,
	EnglishFilling = HingeBasedUsa,
	EnglishSimple = HingeBasedAustralia
}
