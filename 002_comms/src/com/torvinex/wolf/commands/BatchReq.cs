/*
 * Wraps a batch of WolfServiceReq items together with the context sent alongside them: an id,
 * authenticationTicket, timestamps, four CMS version strings, language, environment classifier and
 * NotificationHandshakesTO. ReadKey and Write agree on keys 1 to 14. On the way in, the nested
 * handshakes and the requests array go through ReadObject and ReadObjects; on the way out, they go
 * through the object overloads of Write. Members at their defaults are left out of the output.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class BatchReq : RakshaItem {

		// Members
		public int id;
		public string authenticationTicket = "";
		public long timestamp;
		public string cmsVersion = "";
		public string cmsLangVersion = "";
		public string cmsNewsVersion = "";
		public string cmsLiveConfigVersion = "";
		public string language = "";
		public string environmentClassifier = "";
		public long registrationTimestamp;
		public long previousResponseTime;
		public long lastNotificationsTime;
		public NotificationHandshakesTO handshakes;
		/// <summary>
		/// Starts as an empty array rather than null, so code can take requests.Length without a
		/// null check unless a caller assigns null.
		/// </summary>
		public WolfServiceReq[] requests = new WolfServiceReq[0];

		public BatchReq()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadInt();
					break;
				}
				// field: authenticationTicket
				case 2: {
					this.authenticationTicket = _input.ReadString();
					break;
				}
				// field: timestamp
				case 3: {
					this.timestamp = _input.ReadLong();
					break;
				}
				// field: cmsVersion
				case 4: {
					this.cmsVersion = _input.ReadString();
					break;
				}
				// field: cmsLangVersion
				case 5: {
					this.cmsLangVersion = _input.ReadString();
					break;
				}
				// field: cmsNewsVersion
				case 6: {
					this.cmsNewsVersion = _input.ReadString();
					break;
				}
				// field: cmsLiveConfigVersion
				case 7: {
					this.cmsLiveConfigVersion = _input.ReadString();
					break;
				}
				// field: language
				case 8: {
					this.language = _input.ReadString();
					break;
				}
				// field: environmentClassifier
				case 9: {
					this.environmentClassifier = _input.ReadString();
					break;
				}
				// field: registrationTimestamp
				case 10: {
					this.registrationTimestamp = _input.ReadLong();
					break;
				}
				// field: previousResponseTime
				case 11: {
					this.previousResponseTime = _input.ReadLong();
					break;
				}
				// field: lastNotificationsTime
				case 12: {
					this.lastNotificationsTime = _input.ReadLong();
					break;
				}
				// field: handshakes
				case 13: {
					// The type passed to ReadObject and the cast target must name the same class,
					// or the cast throws.
					this.handshakes = (NotificationHandshakesTO)_input.ReadObject(typeof(NotificationHandshakesTO));
					break;
				}
				// field: requests
				case 14: {
					// Replaces requests as a whole. The cast only succeeds if the returned array
					// really is a WolfServiceReq[], not an object[] holding the same items.
					this.requests = (WolfServiceReq[])_input.ReadObjects(typeof(WolfServiceReq));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Emits keys in ascending order. Long timestamps follow the same zero-means-absent rule as
		/// ints, so a timestamp of 0 is dropped and reads back as 0.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.id != 0) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.authenticationTicket)) {
				_output.Write(2, this.authenticationTicket);
			}
			if (this.timestamp != 0) {
				_output.Write(3, this.timestamp);
			}
			if (!string.IsNullOrEmpty(this.cmsVersion)) {
				_output.Write(4, this.cmsVersion);
			}
			if (!string.IsNullOrEmpty(this.cmsLangVersion)) {
				_output.Write(5, this.cmsLangVersion);
			}
			if (!string.IsNullOrEmpty(this.cmsNewsVersion)) {
				_output.Write(6, this.cmsNewsVersion);
			}
			if (!string.IsNullOrEmpty(this.cmsLiveConfigVersion)) {
				_output.Write(7, this.cmsLiveConfigVersion);
			}
			if (!string.IsNullOrEmpty(this.language)) {
				_output.Write(8, this.language);
			}
			if (!string.IsNullOrEmpty(this.environmentClassifier)) {
				_output.Write(9, this.environmentClassifier);
			}
			if (this.registrationTimestamp != 0) {
				_output.Write(10, this.registrationTimestamp);
			}
			if (this.previousResponseTime != 0) {
				_output.Write(11, this.previousResponseTime);
			}
			if (this.lastNotificationsTime != 0) {
				_output.Write(12, this.lastNotificationsTime);
			}
			// A null handshakes is skipped and stays null on the reader, whereas an unwritten
			// requests falls back to an empty array.
			if (this.handshakes != null) {
				_output.Write(13, this.handshakes);
			}
			if (this.requests != null && this.requests.Length > 0) {
				_output.Write(14, this.requests);
			}
		}
	}
}
