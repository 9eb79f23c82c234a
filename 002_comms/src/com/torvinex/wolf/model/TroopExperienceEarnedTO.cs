/*
 * Reports xp earned by one troop: the troop id as field 1 and the amount as field 2. Each is
 * written only when non-empty or non-zero and keeps its initial value when absent on read.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class TroopExperienceEarnedTO : RakshaItem {

		// Members
		public string troopId = "";
		public int xpEarned;

		public TroopExperienceEarnedTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: xpEarned
				case 2: {
					this.xpEarned = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.troopId)) {
				_output.Write(1, this.troopId);
			}
			if (this.xpEarned != 0) {
				_output.Write(2, this.xpEarned);
			}
		}
	}
}
