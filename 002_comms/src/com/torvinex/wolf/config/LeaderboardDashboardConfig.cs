/*
 * One leaderboard dashboard entry: which LeaderboardType it shows and its title, under keys 1 and
 * 2.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class LeaderboardDashboardConfig : RakshaItem {

		// Members
		public LeaderboardType type;
		public string title = "";

		public LeaderboardDashboardConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					this.type = (LeaderboardType)_input.ReadInt();
					break;
				}
				// field: title
				case 2: {
					this.title = _input.ReadString();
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
			// Unknown is the zero value, so it is never written and a missing key 1 reads back as
			// Unknown; an empty title is likewise omitted.
			if (this.type != default(LeaderboardType)) {
				_output.Write(1, (int)this.type);
			}
			if (!string.IsNullOrEmpty(this.title)) {
				_output.Write(2, this.title);
			}
		}
	}
}
