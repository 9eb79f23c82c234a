/*
 * Serializes one long, shieldExpiry, at key 1, and skips any other incoming key.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ShieldChangeTO : RakshaItem {

		// Members
		public long shieldExpiry;

		public ShieldChangeTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: shieldExpiry
				case 1: {
					this.shieldExpiry = _input.ReadLong();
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
			// Zero is the field's starting value, so it is not written, and an object read back
			// without key 1 still holds that 0.
			if (this.shieldExpiry != 0) {
				_output.Write(1, this.shieldExpiry);
			}
		}
	}
}
