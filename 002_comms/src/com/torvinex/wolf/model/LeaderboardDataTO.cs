/*
 * Holds one leaderboard page: its type, the caller's position, player rows and alliance rows.
 * ReadKey and Write convert it to and from the keyed stream under keys 1 to 4. Both row arrays
 * start empty, and each is written only when it has elements. A page with only alliance rows
 * therefore reads back with items empty, and the reverse also holds.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class LeaderboardDataTO : RakshaItem {

		// Members
		public LeaderboardType type;
		public int myPosition;
		public PlayerLeaderBoardItemTO[] items = new PlayerLeaderBoardItemTO[0];
		public AllianceSearchTO[] allianceItems = new AllianceSearchTO[0];

		public LeaderboardDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					// The integer is cast to LeaderboardType without any range check.
					this.type = (LeaderboardType)_input.ReadInt();
					break;
				}
				// field: myPosition
				case 2: {
					// A myPosition of 0 is not written, so on the reading side it cannot be told
					// apart from a missing key 2.
					this.myPosition = _input.ReadInt();
					break;
				}
				// field: items
				case 3: {
					this.items = (PlayerLeaderBoardItemTO[])_input.ReadObjects(typeof(PlayerLeaderBoardItemTO));
					break;
				}
				// field: allianceItems
				case 4: {
					this.allianceItems = (AllianceSearchTO[])_input.ReadObjects(typeof(AllianceSearchTO));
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
			// Compared with default(LeaderboardType), which is the enum's zero value, so that type
			// is never sent.
			if (this.type != default(LeaderboardType)) {
				_output.Write(1, (int)this.type);
			}
			if (this.myPosition != 0) {
				_output.Write(2, this.myPosition);
			}
			if (this.items != null && this.items.Length > 0) {
				_output.Write(3, this.items);
			}
			if (this.allianceItems != null && this.allianceItems.Length > 0) {
				_output.Write(4, this.allianceItems);
			}
		}
	}
}
