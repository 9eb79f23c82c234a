/*
 * One alliance's leaderboard row: an AllianceTO and its integer score, read from and written to
 * keys 1 and 2.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class AllianceLeaderboardEntryTO : RakshaItem {

		// Members
		public AllianceTO alliance;
		public int score;

		public AllianceLeaderboardEntryTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: alliance
				case 1: {
					this.alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
					break;
				}
				// field: score
				case 2: {
					this.score = _input.ReadInt();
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
			if (this.alliance != null) {
				_output.Write(1, this.alliance);
			}
			// A zero score is not written and reads back as 0, while negative scores are written
			// like any other non-zero value.
			if (this.score != 0) {
				_output.Write(2, this.score);
			}
		}
	}
}
