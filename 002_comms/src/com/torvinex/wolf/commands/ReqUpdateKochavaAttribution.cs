/*
 * Wraps a single AdsTrackingId object under key 1, read through ReadObject and written only when
 * it is not null.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdateKochavaAttribution : RakshaItem {

		// Members
		public AdsTrackingId trackingId;

		public ReqUpdateKochavaAttribution()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: trackingId
				case 1: {
					// If key 1 never arrives, trackingId stays null after reading.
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
			if (this.trackingId != null) {
				_output.Write(1, this.trackingId);
			}
		}
	}
}
