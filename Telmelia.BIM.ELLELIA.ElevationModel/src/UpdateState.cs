namespace Telmelia.BIM.ELLELIA.ElevationModel;

/// <summary>
/// Tells whether an item was added or removed.
/// </summary>
public enum UpdateState
{
	Added,
	Removed,

	// Names 021 ElevationRenderer uses for the same two states.
	Create = Added,
	Delete = Removed
}
