/*
 * Pairs one alliance leaderboard entry with a tier number and rank, and moves them through the
 * raksha keyed stream. ReadKey is handed one key at a time and fills the matching field. Write
 * emits only fields that differ from their defaults.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class MyAllianceLeaderboardEntryTO : RakshaItem {

		// Members
		public AllianceLeaderboardEntryTO entry;
		public int tierNumber;
		public int rank;

		public MyAllianceLeaderboardEntryTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: entry
				case 1: {
					this.entry = (AllianceLeaderboardEntryTO)_input.ReadObject(typeof(AllianceLeaderboardEntryTO));
					break;
				}
				// field: tierNumber
				case 2: {
					// tierNumber is the only field here read with ReadIntZ and written with
					// WriteZ. The two calls form a pair and must change together, or the value
					// will be misread on the other end.
					this.tierNumber = _input.ReadIntZ();
					break;
				}
				// field: rank
				case 3: {
					this.rank = _input.ReadInt();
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
			if (this.entry != null) {
				_output.Write(1, this.entry);
			}
			if (this.tierNumber != 0) {
				_output.WriteZ(2, this.tierNumber);
			}
			if (this.rank != 0) {
				_output.Write(3, this.rank);
			}
		}
	}
}
