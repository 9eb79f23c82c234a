/*
 * Sends a stone harvest as an int amount and two long timestamps, harvestToTime and
 * harvestingAtTime. Every field is skipped when it is zero.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqHarvestStones : RakshaItem {

		// Members
		public int harvested;
		public long harvestToTime;
		public long harvestingAtTime;

		public ReqHarvestStones()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: harvested
				case 1: {
					// harvested is an int while the two times are longs, so each key is read with
					// the matching width. Write picks the int or long overload from the field's
					// type.
					this.harvested = _input.ReadInt();
					break;
				}
				// field: harvestToTime
				case 2: {
					this.harvestToTime = _input.ReadLong();
					break;
				}
				// field: harvestingAtTime
				case 3: {
					this.harvestingAtTime = _input.ReadLong();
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
			if (this.harvested != 0) {
				_output.Write(1, this.harvested);
			}
			if (this.harvestToTime != 0) {
				_output.Write(2, this.harvestToTime);
			}
			if (this.harvestingAtTime != 0) {
				_output.Write(3, this.harvestingAtTime);
			}
		}
	}
}
