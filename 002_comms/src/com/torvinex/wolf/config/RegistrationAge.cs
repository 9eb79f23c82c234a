/*
 * Holds an age window as two Duration objects, newerThan and olderThan, under keys 1 and 2.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class RegistrationAge : RakshaItem {

		// Members
		public Duration newerThan;
		public Duration olderThan;

		public RegistrationAge()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: newerThan
				case 1: {
					this.newerThan = (Duration)_input.ReadObject(typeof(Duration));
					break;
				}
				// field: olderThan
				case 2: {
					this.olderThan = (Duration)_input.ReadObject(typeof(Duration));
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
			// A null bound is not written, so it stays null after reading; either bound can be set
			// alone.
			if (this.newerThan != null) {
				_output.Write(1, this.newerThan);
			}
			if (this.olderThan != null) {
				_output.Write(2, this.olderThan);
			}
		}
	}
}
