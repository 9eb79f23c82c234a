/*
 * Pairs an advertising ID string with its AdsIdType under keys 1 and 2.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class AdsTrackingId : RakshaItem {

		// Members
		public AdsIdType idType;
		public string id = "";

		public AdsTrackingId()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: idType
				case 1: {
					this.idType = (AdsIdType)_input.ReadInt();
					break;
				}
				// field: id
				case 2: {
					this.id = _input.ReadString();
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
			// APP_SPECIFIC_ID is 0 and so is never written; only ANDROID_AD_ID emits key 1, with
			// value 1.
			if (this.idType != default(AdsIdType)) {
				_output.Write(1, (int)this.idType);
			}
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
		}
	}
}
