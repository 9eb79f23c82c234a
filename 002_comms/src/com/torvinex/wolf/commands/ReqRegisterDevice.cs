/*
 * Carries two strings, deviceToken and deviceType, as fields 1 and 2, each written only when
 * non-empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqRegisterDevice : RakshaItem {

		// Members
		public string deviceToken = "";
		public string deviceType = "";

		public ReqRegisterDevice()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: deviceToken
				case 1: {
					this.deviceToken = _input.ReadString();
					break;
				}
				// field: deviceType
				case 2: {
					this.deviceType = _input.ReadString();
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
			// An empty or null deviceToken writes nothing; a reader then keeps the initializer's
			// empty string, so null does not survive a round trip.
			if (!string.IsNullOrEmpty(this.deviceToken)) {
				_output.Write(1, this.deviceToken);
			}
			if (!string.IsNullOrEmpty(this.deviceType)) {
				_output.Write(2, this.deviceType);
			}
		}
	}
}
