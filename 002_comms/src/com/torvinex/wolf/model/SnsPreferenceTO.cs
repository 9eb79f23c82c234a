/*
 * Holds a list of disabled NotificationPref values, each carried as its own field 1 entry holding
 * the enum's integer value.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class SnsPreferenceTO : RakshaItem {

		// Members
		public NotificationPref[] disabledNotifications = new NotificationPref[0];

		public SnsPreferenceTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: disabledNotifications
				case 1: {
					// Each field 1 occurrence appends one value, so three entries grow the array
					// from 0 to 3 elements; a null array starts again from length 0.
					int _count = this.disabledNotifications == null ? 0 : this.disabledNotifications.Length;
					System.Array.Resize(ref this.disabledNotifications, _count + 1);
					this.disabledNotifications[_count] = (NotificationPref)_input.ReadInt();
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
			if (this.disabledNotifications != null) {
				foreach (var item in this.disabledNotifications) {
					_output.Write(1, (int)item);
				}
			}
		}
	}
}
