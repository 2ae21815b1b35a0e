/*
 * Lists element description orientations; None comes first, so it is the zero default.
 */
namespace Telmelia.BIM.Revit.PreviewHandler
{
	public enum ElementDescriptionOrientation
	{
		None,
		Vertical,
		Horizontal
	}
}
