namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
	/// <summary>
	/// Explicit values fix the integer each resize type maps to.
	/// </summary>
	public enum ElevationResizeType
	{
		ElevationSize = 0,
		FieldSizeSeparated = 1,
		FieldSizeCombined = 2,
		// The drag modes' names (RendererViewModel): the neighbouring field adapts, only the dragged field
		// changes, or (fixed units without Ctrl) the whole elevation is resized evenly.
		CreateWithAdaption = FieldSizeCombined,
		CreateWithoutAdaption = FieldSizeSeparated,
		CreateWithReverseAdaption = ElevationSize
	}
}
