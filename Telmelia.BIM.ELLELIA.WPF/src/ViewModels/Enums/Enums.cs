/*
 * Dialog outcomes, with Unknown as the zero default, and DXF export view kinds.
 */
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums
{
	public enum DialogResultType
	{
		Unknown = 0,
		Reset = 1,
		Cancel = 2,
		Primary = 3,
		Secondary = 4
	}

	public enum DxfExportTypes
	{
		HorizontalSection,
		VerticalSection,
		Elevation,
		GeneralView
	}
}
