/*
 * Holds an amount with a DurationType unit and moves it through the raksha ProtoInput and
 * ProtoOutput streams: ReadKey fills one field per key, and Write emits only fields that differ
 * from their defaults.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class Duration : RakshaItem {

		// Members
		public long amount;
		public DurationType type;

		public Duration()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: amount
				case 1: {
					this.amount = _input.ReadLong();
					break;
				}
				// field: type
				case 2: {
					this.type = (DurationType)_input.ReadInt();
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
			// A zero amount is not written, and a reader then keeps the field's default of 0, so
			// the value still round-trips.
			if (this.amount != 0) {
				_output.Write(1, this.amount);
			}
			// MILLIS is 0, the enum default, so a MILLIS duration writes no key 2 and reads back
			// as MILLIS.
			if (this.type != default(DurationType)) {
				_output.Write(2, (int)this.type);
			}
		}
	}
}
