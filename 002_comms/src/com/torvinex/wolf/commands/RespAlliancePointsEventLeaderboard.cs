/*
 * Carries an array of tier objects under key 1 and a single entry object under key 2. The array is
 * written only when it is non-empty, and the entry only when it is non-null.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespAlliancePointsEventLeaderboard : RakshaItem {

		// Members
		public AllianceLeaderboardTierTO[] tiers = new AllianceLeaderboardTierTO[0];
		public MyAllianceLeaderboardEntryTO playerEntry;

		public RespAlliancePointsEventLeaderboard()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: tiers
				case 1: {
					this.tiers = (AllianceLeaderboardTierTO[])_input.ReadObjects(typeof(AllianceLeaderboardTierTO));
					break;
				}
				// field: playerEntry
				case 2: {
					// If key 2 is absent, playerEntry stays null. Code reading this message must
					// allow for a missing entry even when tiers are present.
					this.playerEntry = (MyAllianceLeaderboardEntryTO)_input.ReadObject(typeof(MyAllianceLeaderboardEntryTO));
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
			if (this.tiers != null && this.tiers.Length > 0) {
				_output.Write(1, this.tiers);
			}
			if (this.playerEntry != null) {
				_output.Write(2, this.playerEntry);
			}
		}
	}
}
