/*
 * Records the numbers behind one matchmaking pick and converts them to and from the keyed stream
 * under keys 1 to 15. These are the defender's and attacker's ratings, powers and scores, a
 * zone-limited offensive score, difficulty and power, a ghost flag and a queue name. Every float
 * is written only when it differs from 0f, the bool only when true, and the string only when not
 * empty. Anything left out reads back as 0, false or "".
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class MatchMakingPickStats : RakshaItem {

		// Members
		public float defenderDefensiveRating;
		public float defenderDefensivePower;
		public float defenderDefensiveEffPower;
		public float defenderDefensiveScore;
		public float attackerOffensiveScore;
		public float attackerOffensivePower;
		public float attackerOffensiveRating;
		public float attackerDefensivePower;
		public float attackerDefensiveRating;
		public float attackerDefensiveScore;
		public float attackerBattleZoneLimitedOffensiveScore;
		public float difficulty;
		public float power;
		/// <summary>
		/// Only a true value is sent, under key 14.
		/// </summary>
		public bool ghost;
		public string queue = "";

		public MatchMakingPickStats()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: defenderDefensiveRating
				case 1: {
					// Every float key here uses ReadFloat, paired with the float Write. Reading
					// one as another type would misread the stream.
					this.defenderDefensiveRating = _input.ReadFloat();
					break;
				}
				// field: defenderDefensivePower
				case 2: {
					this.defenderDefensivePower = _input.ReadFloat();
					break;
				}
				// field: defenderDefensiveEffPower
				case 3: {
					this.defenderDefensiveEffPower = _input.ReadFloat();
					break;
				}
				// field: defenderDefensiveScore
				case 4: {
					this.defenderDefensiveScore = _input.ReadFloat();
					break;
				}
				// field: attackerOffensiveScore
				case 5: {
					this.attackerOffensiveScore = _input.ReadFloat();
					break;
				}
				// field: attackerOffensivePower
				case 6: {
					this.attackerOffensivePower = _input.ReadFloat();
					break;
				}
				// field: attackerOffensiveRating
				case 7: {
					this.attackerOffensiveRating = _input.ReadFloat();
					break;
				}
				// field: attackerDefensivePower
				case 8: {
					this.attackerDefensivePower = _input.ReadFloat();
					break;
				}
				// field: attackerDefensiveRating
				case 9: {
					this.attackerDefensiveRating = _input.ReadFloat();
					break;
				}
				// field: attackerDefensiveScore
				case 10: {
					this.attackerDefensiveScore = _input.ReadFloat();
					break;
				}
				// field: attackerBattleZoneLimitedOffensiveScore
				case 11: {
					this.attackerBattleZoneLimitedOffensiveScore = _input.ReadFloat();
					break;
				}
				// field: difficulty
				case 12: {
					this.difficulty = _input.ReadFloat();
					break;
				}
				// field: power
				case 13: {
					this.power = _input.ReadFloat();
					break;
				}
				// field: ghost
				case 14: {
					this.ghost = _input.ReadBool();
					break;
				}
				// field: queue
				case 15: {
					// queue is the only string field; it is read under key 15.
					this.queue = _input.ReadString();
					break;
				}
				// Unlisted keys are consumed and dropped without touching the fields.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// A float check such as difficulty != 0f leaves out both 0 and -0, because they compare
		/// equal. For example, difficulty 0.25 sends key 12, while difficulty 0 sends nothing and
		/// reads back as 0.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.defenderDefensiveRating != 0f) {
				_output.Write(1, this.defenderDefensiveRating);
			}
			if (this.defenderDefensivePower != 0f) {
				_output.Write(2, this.defenderDefensivePower);
			}
			if (this.defenderDefensiveEffPower != 0f) {
				_output.Write(3, this.defenderDefensiveEffPower);
			}
			if (this.defenderDefensiveScore != 0f) {
				_output.Write(4, this.defenderDefensiveScore);
			}
			if (this.attackerOffensiveScore != 0f) {
				_output.Write(5, this.attackerOffensiveScore);
			}
			if (this.attackerOffensivePower != 0f) {
				_output.Write(6, this.attackerOffensivePower);
			}
			if (this.attackerOffensiveRating != 0f) {
				_output.Write(7, this.attackerOffensiveRating);
			}
			if (this.attackerDefensivePower != 0f) {
				_output.Write(8, this.attackerDefensivePower);
			}
			if (this.attackerDefensiveRating != 0f) {
				_output.Write(9, this.attackerDefensiveRating);
			}
			if (this.attackerDefensiveScore != 0f) {
				_output.Write(10, this.attackerDefensiveScore);
			}
			if (this.attackerBattleZoneLimitedOffensiveScore != 0f) {
				_output.Write(11, this.attackerBattleZoneLimitedOffensiveScore);
			}
			if (this.difficulty != 0f) {
				_output.Write(12, this.difficulty);
			}
			if (this.power != 0f) {
				_output.Write(13, this.power);
			}
			// A false ghost is not sent, and the reader's default false takes its place.
			if (this.ghost) {
				_output.Write(14, this.ghost);
			}
			if (!string.IsNullOrEmpty(this.queue)) {
				_output.Write(15, this.queue);
			}
		}
	}
}
