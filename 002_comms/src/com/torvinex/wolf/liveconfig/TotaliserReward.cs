/*
 * Holds one int, eventPointsRequired, at key 1, read with ReadInt; every other key is consumed by
 * Skip and dropped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class TotaliserReward : RakshaItem {

		// Members
		public int eventPointsRequired;

		public TotaliserReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: eventPointsRequired
				case 1: {
					this.eventPointsRequired = _input.ReadInt();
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
			// A requirement of 0 is left out of the output, and an object read back without key 1
			// keeps that 0.
			if (this.eventPointsRequired != 0) {
				_output.Write(1, this.eventPointsRequired);
			}
		}
	}
}
