/*
 * Sends a building id, its new charge and a start time as plain numbers. Write drops any that
 * equal zero, so a charge of 0 cannot be told apart on the wire from no charge being sent.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqChargeBuilding : RakshaItem {

		// Members
		public int buildingId;
		public int newCharge;
		public long startTime;

		public ReqChargeBuilding()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: newCharge
				case 2: {
					this.newCharge = _input.ReadInt();
					break;
				}
				// field: startTime
				case 3: {
					// startTime is a long read with ReadLong, which matches the long overload that
					// Write picks for it.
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
			if (this.buildingId != 0) {
				_output.Write(1, this.buildingId);
			}
			if (this.newCharge != 0) {
				_output.Write(2, this.newCharge);
			}
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
		}
	}
}
