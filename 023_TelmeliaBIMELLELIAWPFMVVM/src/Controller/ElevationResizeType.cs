namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
	/// <summary>
	/// Explicit values fix the integer each resize type maps to.
	/// </summary>
	public enum ElevationResizeType
	{
		ElevationSize = 0,
		FieldSizeSeparated = 1,
		FieldSizeCombined = 2
	}
}
