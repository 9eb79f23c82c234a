/*
 * Carries the server's answer to a batch: an overall ResponseStatus with errorCode and
 * errorMessage, the WolfServiceResp list, a lastNotificationTime, any NotificationTO items pushed
 * online, and an optional LiveConfig. ReadKey and Write use keys 1 to 7 in the same order, and
 * defaults are omitted.
 */
using System;
using com.torvinex.wolf.liveconfig;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class BatchResp : RakshaItem {

		// Members
		public ResponseStatus status;
		public int errorCode;
		public string errorMessage = "";
		/// <summary>
		/// Both arrays start empty. Empty arrays are never written, so they read back empty when
		/// the sender had none.
		/// </summary>
		public WolfServiceResp[] responses = new WolfServiceResp[0];
		public long lastNotificationTime;
		public NotificationTO[] onlineNotifications = new NotificationTO[0];
		public LiveConfig liveConfig;

		public BatchResp()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (ResponseStatus)_input.ReadInt();
					break;
				}
				// field: errorCode
				case 2: {
					this.errorCode = _input.ReadInt();
					break;
				}
				// field: errorMessage
				case 3: {
					this.errorMessage = _input.ReadString();
					break;
				}
				// field: responses
				case 4: {
					this.responses = (WolfServiceResp[])_input.ReadObjects(typeof(WolfServiceResp));
					break;
				}
				// field: lastNotificationTime
				case 5: {
					this.lastNotificationTime = _input.ReadLong();
					break;
				}
				// field: onlineNotifications
				case 6: {
					this.onlineNotifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
					break;
				}
				// field: liveConfig
				case 7: {
					this.liveConfig = (LiveConfig)_input.ReadObject(typeof(LiveConfig));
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
			// A ResponseStatus of value 0 is never written, and a reader that gets no key 1 keeps
			// that same default.
			if (this.status != default(ResponseStatus)) {
				_output.Write(1, (int)this.status);
			}
			if (this.errorCode != 0) {
				_output.Write(2, this.errorCode);
			}
			if (!string.IsNullOrEmpty(this.errorMessage)) {
				_output.Write(3, this.errorMessage);
			}
			if (this.responses != null && this.responses.Length > 0) {
				_output.Write(4, this.responses);
			}
			if (this.lastNotificationTime != 0) {
				_output.Write(5, this.lastNotificationTime);
			}
			if (this.onlineNotifications != null && this.onlineNotifications.Length > 0) {
				_output.Write(6, this.onlineNotifications);
			}
			// A null liveConfig is simply absent from the output and stays null after reading.
			if (this.liveConfig != null) {
				_output.Write(7, this.liveConfig);
			}
		}
	}
}
