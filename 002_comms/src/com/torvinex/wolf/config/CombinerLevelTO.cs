/*
 * Carries one player's state for a single combiner: its id, level and star rank, the unlocked and
 * upgrade-finished flags, and long timestamps for unlock, upgrade, rank-up and activation end. It
 * is a flat keyed message with keys 1 to 9 and no lookups. ReadKey fills one field per key and
 * skips unknown keys, and Write emits the fields in key order.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class CombinerLevelTO : RakshaItem {

		// Members
		public string combinerId = "";
		public int level;
		public int starRank;
		public bool playerHasUnlocked;
		public bool playerHasFinishedUpgrade;
		/// <summary>
		/// The time fields are stored and sent exactly as given; no conversion happens in this
		/// type.
		/// </summary>
		public long willUnlockAtTime;
		public long willFinishUpgradeAtTime;
		public long willFinishRankUpAtTime;
		public long activationEndTime;

		public CombinerLevelTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: combinerId
				case 1: {
					this.combinerId = _input.ReadString();
					break;
				}
				// field: level
				case 2: {
					this.level = _input.ReadInt();
					break;
				}
				// field: starRank
				case 3: {
					this.starRank = _input.ReadInt();
					break;
				}
				// field: playerHasUnlocked
				case 4: {
					this.playerHasUnlocked = _input.ReadBool();
					break;
				}
				// field: playerHasFinishedUpgrade
				case 5: {
					this.playerHasFinishedUpgrade = _input.ReadBool();
					break;
				}
				// field: willUnlockAtTime
				case 6: {
					this.willUnlockAtTime = _input.ReadLong();
					break;
				}
				// field: willFinishUpgradeAtTime
				case 7: {
					this.willFinishUpgradeAtTime = _input.ReadLong();
					break;
				}
				// field: willFinishRankUpAtTime
				case 8: {
					this.willFinishRankUpAtTime = _input.ReadLong();
					break;
				}
				// field: activationEndTime
				case 9: {
					this.activationEndTime = _input.ReadLong();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Only non-default values are written: an empty id, zero numbers, false flags and zero
		/// times are dropped, and a reader leaves them at those same defaults. Example: a record
		/// with only combinerId set writes key 1 alone.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.combinerId)) {
				_output.Write(1, this.combinerId);
			}
			if (this.level != 0) {
				_output.Write(2, this.level);
			}
			if (this.starRank != 0) {
				_output.Write(3, this.starRank);
			}
			if (this.playerHasUnlocked) {
				_output.Write(4, this.playerHasUnlocked);
			}
			if (this.playerHasFinishedUpgrade) {
				_output.Write(5, this.playerHasFinishedUpgrade);
			}
			if (this.willUnlockAtTime != 0) {
				_output.Write(6, this.willUnlockAtTime);
			}
			if (this.willFinishUpgradeAtTime != 0) {
				_output.Write(7, this.willFinishUpgradeAtTime);
			}
			if (this.willFinishRankUpAtTime != 0) {
				_output.Write(8, this.willFinishRankUpAtTime);
			}
			if (this.activationEndTime != 0) {
				_output.Write(9, this.activationEndTime);
			}
		}
	}
}
