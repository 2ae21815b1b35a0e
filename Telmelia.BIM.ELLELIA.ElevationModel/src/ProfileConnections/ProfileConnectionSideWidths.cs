/*
 * Stores an ordered pair of axis bounds and derives the width between them.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections {
	public sealed class ProfileConnectionSideWidths {
		public ProfileConnectionSideWidths ( float minAxis , float maxAxis ) {
			// Equal bounds pass this check and give a Width of zero.
			if ( minAxis > maxAxis ) {
				throw new System.ArgumentOutOfRangeException ( "maxAxis must be greater than minAxis" ) ;
			}
			MinAxis = minAxis ;
			MaxAxis = maxAxis ;
		}
		public float MinAxis { get ; }

		public float MaxAxis { get ; }

		/// <summary>
		/// For example, MinAxis 2 and MaxAxis 5 give a Width of 3.
		/// </summary>
		public float Width { get { return MaxAxis - MinAxis ; } }
	}
}
