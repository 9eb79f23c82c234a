/*
 * Holds a confirmed time and a dismissed time as longs under keys 1 and 2. ReadKey reads each one
 * with ReadLong, and Write emits only the nonzero ones.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdatePushNotificationTimes : RakshaItem {

		// Members
		public long pushNotificationConfirmedTime;
		public long pushNotificationDismissedTime;

		public ReqUpdatePushNotificationTimes()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: pushNotificationConfirmedTime
				case 1: {
					this.pushNotificationConfirmedTime = _input.ReadLong();
					break;
				}
				// field: pushNotificationDismissedTime
				case 2: {
					this.pushNotificationDismissedTime = _input.ReadLong();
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
			// Zero doubles as "not set". A time of 0 is not written, and a reader that sees no key
			// leaves the field at 0, so both sides agree.
			if (this.pushNotificationConfirmedTime != 0) {
				_output.Write(1, this.pushNotificationConfirmedTime);
			}
			if (this.pushNotificationDismissedTime != 0) {
				_output.Write(2, this.pushNotificationDismissedTime);
			}
		}
	}
}
