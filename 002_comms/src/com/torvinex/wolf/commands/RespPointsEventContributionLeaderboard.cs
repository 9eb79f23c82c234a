/*
 * Wraps one LeaderboardDataTO under key 1, in the same shape as the single-leaderboard response.
 * It is written only when non-null.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespPointsEventContributionLeaderboard : RakshaItem {

		// Members
		public LeaderboardDataTO leaderboard;

		public RespPointsEventContributionLeaderboard()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: leaderboard
				case 1: {
					// A missing key 1 leaves leaderboard null after reading, and a repeated key 1
					// keeps only the last object.
					this.leaderboard = (LeaderboardDataTO)_input.ReadObject(typeof(LeaderboardDataTO));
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
			if (this.leaderboard != null) {
				_output.Write(1, this.leaderboard);
			}
		}
	}
}
