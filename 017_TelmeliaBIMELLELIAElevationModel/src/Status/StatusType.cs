namespace Telmelia.BIM.ELLELIA.ElevationModel.Status;

/// <summary>
/// Status kinds that can be applied to an element.
/// </summary>
public enum StatusType
{
	Selected,
	Highlighted
}
