namespace Telmelia.BIM.ELLELIA.ElevationModel;

/// <summary>
/// Tells whether an item was added or removed.
/// </summary>
public enum UpdateState
{
	Added,
	Removed
}
