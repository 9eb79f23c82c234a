/*
 * Holds a country code and an on/off flag. The flag is decoded key by key from a ProtoInput and
 * encoded to a ProtoOutput under keys 1 and 2.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class CountryState : RakshaItem {

		// Members
		public string code = "";
		public bool enabled;

		public CountryState()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: code
				case 1: {
					this.code = _input.ReadString();
					break;
				}
				// field: enabled
				case 2: {
					this.enabled = _input.ReadBool();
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
			if (!string.IsNullOrEmpty(this.code)) {
				_output.Write(1, this.code);
			}
			// A false flag is omitted, and reading it back leaves enabled at its default false, so
			// the value survives a round trip.
			if (this.enabled) {
				_output.Write(2, this.enabled);
			}
		}
	}
}
