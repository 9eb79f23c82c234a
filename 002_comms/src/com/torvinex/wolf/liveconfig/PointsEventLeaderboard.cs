/*
 * Wraps a list of leaderboard tiers, decoded from key 1 as a PointsEventLeaderboardTier array and
 * written back only when non-empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class PointsEventLeaderboard : RakshaItem {

		// Members
		public PointsEventLeaderboardTier[] tiers = new PointsEventLeaderboardTier[0];

		public PointsEventLeaderboard()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: tiers
				case 1: {
					this.tiers = (PointsEventLeaderboardTier[])_input.ReadObjects(typeof(PointsEventLeaderboardTier));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// A null tiers array is not written and reads back as the empty initializer.
			if (this.tiers != null && this.tiers.Length > 0) {
				_output.Write(1, this.tiers);
			}
		}
	}
}
