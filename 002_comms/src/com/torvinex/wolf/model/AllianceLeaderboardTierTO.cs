/*
 * Groups leaderboard entries under a tier number, with the entries decoded as an
 * AllianceLeaderboardEntryTO array.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceLeaderboardTierTO : RakshaItem {

		// Members
		public int tierNumber;
		public AllianceLeaderboardEntryTO[] alliances = new AllianceLeaderboardEntryTO[0];

		public AllianceLeaderboardTierTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: tierNumber
				case 1: {
					// tierNumber is read with ReadIntZ here and written with WriteZ in Write; the
					// two calls form a pair, so changing one without the other changes how key 1
					// is encoded relative to how it is decoded.
					this.tierNumber = _input.ReadIntZ();
					break;
				}
				// field: alliances
				case 2: {
					this.alliances = (AllianceLeaderboardEntryTO[])_input.ReadObjects(typeof(AllianceLeaderboardEntryTO));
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
			if (this.tierNumber != 0) {
				_output.WriteZ(1, this.tierNumber);
			}
			if (this.alliances != null && this.alliances.Length > 0) {
				_output.Write(2, this.alliances);
			}
		}
	}
}
