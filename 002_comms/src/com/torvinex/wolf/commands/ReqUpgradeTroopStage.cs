/*
 * Carries a troop id, a slot index and a start time under keys 1 to 3. ReadKey fills the keys it
 * receives, and Write skips any field at its default.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpgradeTroopStage : RakshaItem {

		// Members
		public string troopId = "";
		public int slotIndex;
		public long startTime;

		public ReqUpgradeTroopStage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: slotIndex
				case 2: {
					this.slotIndex = _input.ReadInt();
					break;
				}
				// field: startTime
				case 3: {
					this.startTime = _input.ReadLong();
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
			// A slot index of 0 is not written. The reader still ends with 0 because that is the
			// field's default, so index 0 round-trips intact.
			if (this.slotIndex != 0) {
				_output.Write(2, this.slotIndex);
			}
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
		}
	}
}
