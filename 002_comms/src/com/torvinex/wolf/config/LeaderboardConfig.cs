/*
 * Lists the leaderboard dashboards to show, as LeaderboardDashboardConfig entries under key 1;
 * unknown keys are skipped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class LeaderboardConfig : RakshaItem {

		// Members
		public LeaderboardDashboardConfig[] leaderboards = new LeaderboardDashboardConfig[0];

		public LeaderboardConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: leaderboards
				case 1: {
					this.leaderboards = (LeaderboardDashboardConfig[])_input.ReadObjects(typeof(LeaderboardDashboardConfig));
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
			// The array is always handed to the writer, even when empty.
			_output.Write(1, this.leaderboards);
		}
	}
}
