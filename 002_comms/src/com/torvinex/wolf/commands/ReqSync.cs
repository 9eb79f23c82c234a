/*
 * Carries an int tutorial group override, a country code and an AdsTrackingId as fields 1 to 3.
 * Write omits a zero override, an empty code and a null trackingId.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSync : RakshaItem {

		// Members
		public int overrideTutorialGroup;
		public string countryCode = "";
		public AdsTrackingId trackingId;

		public ReqSync()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: overrideTutorialGroup
				case 1: {
					this.overrideTutorialGroup = _input.ReadInt();
					break;
				}
				// field: countryCode
				case 2: {
					this.countryCode = _input.ReadString();
					break;
				}
				// field: trackingId
				case 3: {
					// The tracking object is read whole as AdsTrackingId; if field 3 is absent,
					// trackingId stays null.
					this.trackingId = (AdsTrackingId)_input.ReadObject(typeof(AdsTrackingId));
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
			// A zero override is not sent, so the reader sees the same 0 it starts with.
			if (this.overrideTutorialGroup != 0) {
				_output.Write(1, this.overrideTutorialGroup);
			}
			if (!string.IsNullOrEmpty(this.countryCode)) {
				_output.Write(2, this.countryCode);
			}
			if (this.trackingId != null) {
				_output.Write(3, this.trackingId);
			}
		}
	}
}
