/*
 * Maps each lift-and-slide configuration to an ordered list of sash insertion entries, each
 * pairing a sash type with a rail number. The constructor is private, so the static factory is the
 * only way to create entries, and each call builds a fresh list from a hard-coded table inside a
 * switch. Unknown configuration values throw, while the None value yields an empty list. Callers
 * read the list in sequence, and an entry's position matters because identical sash and rail pairs
 * can occur more than once in one list.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;

/// <summary>
/// Immutable pair: both properties are set once in the constructor and have no setters.
/// </summary>
public sealed class LiftAndSlideInsertionInformation
{
	/// <summary>
	/// Sash type to insert. Configurations without the Out suffix use only Bm20, Rm20 and LastLs,
	/// while the Out ones use only BmOut20, MmOut20 and NoTrackSmOut30.
	/// </summary>
	public SashType SashType { get; }

	/// <summary>
	/// Rail number for this sash. The table uses only the values 1, 2 and 3, and one list may put
	/// several entries on the same rail.
	/// </summary>
	public int Rail { get; }

	/// <summary>
	/// Private so that entries come only from the table below, which keeps the set of sash and rail
	/// pairs fixed.
	/// </summary>
	private LiftAndSlideInsertionInformation(SashType sashType, int rail)
	{
		SashType = sashType;

		Rail = rail;
	}

	/// <summary>
	/// Returns the entries in insertion order for the given configuration. Lists hold between zero
	/// and four entries, and every call allocates a new list, so no two calls share a list
	/// instance.
	/// </summary>
	public static IReadOnlyList<LiftAndSlideInsertionInformation> GetOrderedLiftAndSlideInsertionInformation(
		LiftAndSlideType liftAndSlideType)
	{
		// Every supported configuration has its own case. A new enum value needs a case here, or
		// the default branch throws at run time.
		switch (liftAndSlideType)
		{
			// No lift-and-slide gives an empty list rather than null, so callers can iterate
			// without a null check.
			case LiftAndSlideType.None:
				return new List<LiftAndSlideInsertionInformation>();
			// Example: this case yields two entries, Bm20 on rail 1 followed by LastLs on rail 2.
			// The Left variant below lists LastLs on rail 2 first and then Rm20 on rail 1.
			case LiftAndSlideType.Right1001Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2)
				};
			case LiftAndSlideType.Left1001Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 1)
				};
			case LiftAndSlideType.NoTrack2002Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 2)
				};
			// Uses the same two rails as the Right1001 case, but puts Bm20 on rail 2 first and
			// Rm20 on rail 1 second.
			case LiftAndSlideType.Right2001Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 1)
				};
			case LiftAndSlideType.Left2001Panel2Rail:
				// The first and third entries are both LastLs on rail 2, so entries cannot serve
				// as unique keys; only their index tells them apart.
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2),
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2)
				};
			// Same shape as the case above with Rm20 instead of Bm20 in the middle, again
			// repeating LastLs on rail 2 at both ends.
			case LiftAndSlideType.NoTrack2003Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 1),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2)
				};
			// Four entries, the largest list in the table: Bm20 and Rm20 alternate while the rails
			// run 2, 1, 1, 2.
			case LiftAndSlideType.NoTrack2002Panel3Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 2), new LiftAndSlideInsertionInformation(SashType.Rm20, 1),
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1), new LiftAndSlideInsertionInformation(SashType.Rm20, 2)
				};
			case LiftAndSlideType.NoTrack2003Panel3Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2), new LiftAndSlideInsertionInformation(SashType.Rm20, 1),
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1), new LiftAndSlideInsertionInformation(SashType.LastLs, 2)
				};
			case LiftAndSlideType.NoTrack3002Panel3Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2), new LiftAndSlideInsertionInformation(SashType.Rm20, 1),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 1)
				};
			case LiftAndSlideType.NoTrack3003Panel3Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 1), new LiftAndSlideInsertionInformation(SashType.Bm20, 1),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 2)
				};
			// The first case to use rail 3; its three entries step through rails 1, 2 and 3 in
			// that order.
			case LiftAndSlideType.NoTrack3004Panel3Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1), new LiftAndSlideInsertionInformation(SashType.Bm20, 2),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 3)
				};
			// Same sash types as the case above, but the rails run backwards, 3, 2, 1, which
			// leaves LastLs last on rail 1.
			case LiftAndSlideType.NoTrack3002Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 3), new LiftAndSlideInsertionInformation(SashType.Bm20, 2),
					new LiftAndSlideInsertionInformation(SashType.LastLs, 1)
				};
			case LiftAndSlideType.NoTrack3002Panel3Rail2:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 1), new LiftAndSlideInsertionInformation(SashType.Rm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 3)
				};
			case LiftAndSlideType.NoTrack3003Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.LastLs, 3), new LiftAndSlideInsertionInformation(SashType.Rm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 1)
				};
			case LiftAndSlideType.NoTrack3003Panel3Rail2:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1), new LiftAndSlideInsertionInformation(SashType.Bm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 3)
				};
			// Keeps the sash sequence of NoTrack3003Panel3Rail2 (Bm20, Bm20, Rm20) but runs the
			// rails 3, 2, 1 instead of 1, 2, 3.
			case LiftAndSlideType.NoTrack3005Panel3Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 3),
					new LiftAndSlideInsertionInformation(SashType.Bm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 1)
				};
			case LiftAndSlideType.NoTrack3004Panel2Rail:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 1), new LiftAndSlideInsertionInformation(SashType.Rm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 3)
				};
			case LiftAndSlideType.NoTrack3004Panel3Rail2:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.Bm20, 3), new LiftAndSlideInsertionInformation(SashType.Rm20, 2),
					new LiftAndSlideInsertionInformation(SashType.Rm20, 1)
				};
			// First Out case: BmOut20 on rail 1 then MmOut20 on rail 2, the same rail order as
			// Right1001Panel2Rail.
			case LiftAndSlideType.Right2001Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2)
				};
			case LiftAndSlideType.Left2001Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1)
				};
			case LiftAndSlideType.NoTrack2002Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 2)
				};
			case LiftAndSlideType.NoTrack2002Panel3Rail2Out:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1)
				};
			// Three entries with MmOut20 on rail 2 at both ends, the same repeating pattern as
			// Left2001Panel2Rail uses with LastLs.
			case LiftAndSlideType.NoTrack2003Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2)
				};
			case LiftAndSlideType.NoTrack2003Panel3Rail2Out:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2)
				};
			// Four entries whose rails read 2, 1, 1, 2, the same rail pattern as
			// NoTrack2002Panel3Rail.
			case LiftAndSlideType.NoTrack3002Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2), new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1), new LiftAndSlideInsertionInformation(SashType.MmOut20, 2)
				};
			case LiftAndSlideType.NoTrack3002Panel3Rail2Out:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 2), new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1), new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 2)
				};
			case LiftAndSlideType.NoTrack3003Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 1)
				};
			case LiftAndSlideType.NoTrack3003Panel3Rail2Out:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 2)
				};
			case LiftAndSlideType.NoTrack3004Panel2RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 3)
				};
			case LiftAndSlideType.NoTrack3004Panel3Rail2Out:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 3),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 1)
				};
			case LiftAndSlideType.NoTrack3004Panel3RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 3)
				};
			// Keeps the sash sequence of NoTrack3004Panel3RailOut (MmOut20, then NoTrackSmOut30
			// twice) but runs the rails 3, 2, 1 instead of 1, 2, 3.
			case LiftAndSlideType.NoTrack3004Panel2RailOutFrame1:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.MmOut20, 3),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1)
				};
			case LiftAndSlideType.NoTrack3004Panel3Rail2OutFrame1:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 3)
				};
			// Same sash sequence as the Frame1 case above (BmOut20, BmOut20, NoTrackSmOut30) with
			// the rails reversed to 3, 2, 1.
			case LiftAndSlideType.NoTrack3004Panel2RailOutFrame2:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 3),
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1)
				};
			case LiftAndSlideType.NoTrack3004Panel3Rail2OutFrame2:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 1),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 3)
				};
			// Last table entry: BmOut20 on rail 3, then NoTrackSmOut30 on rails 2 and 1.
			case LiftAndSlideType.NoTrack3005Panel3RailOut:
				return new List<LiftAndSlideInsertionInformation>
				{
					new LiftAndSlideInsertionInformation(SashType.BmOut20, 3), new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 2),
					new LiftAndSlideInsertionInformation(SashType.NoTrackSmOut30, 1)
				};
			// Any value without a case ends here, including an integer cast to the enum that names
			// no member, and the exception carries that value.
			default:
				throw new ArgumentOutOfRangeException(nameof(liftAndSlideType), liftAndSlideType, null);
		}
	}
}
