namespace Telmelia.BIM.ELLELIA.ElevationModel.Status;

/// <summary>
/// Status kinds that can be applied to an element.
/// </summary>
public enum StatusType
{
	Selected,
	Highlighted,

	// Names the editor's callers (021 ElevationRenderer, 023 ribbon controllers and view models) use for the same two
	// statuses: the selection the renderer sets on click, and the highlight it sets on hover (cleared on mouse leave).
	Selection = Selected,
	AFFECTED = Selected,
	CurrentAreaPart = Selected,
	CurrentTransientResult = Selected,
	InDepthSelection = Selected,
	SelectedFenestrationElements = Selected,
	Highlight = Highlighted,
	Constant = Highlighted
}
