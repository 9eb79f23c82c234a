/*
 * Carries several LeaderboardDataTO objects as an array under key 1. The array is read whole
 * through ReadObjects and written only when it holds at least one element.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespLeaderboardDashboard : RakshaItem {

		// Members
		public LeaderboardDataTO[] leaderboards = new LeaderboardDataTO[0];

		public RespLeaderboardDashboard()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: leaderboards
				case 1: {
					this.leaderboards = (LeaderboardDataTO[])_input.ReadObjects(typeof(LeaderboardDataTO));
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
			// Null and empty arrays both produce no output and read back as the empty initializer.
			if (this.leaderboards != null && this.leaderboards.Length > 0) {
				_output.Write(1, this.leaderboards);
			}
		}
	}
}
