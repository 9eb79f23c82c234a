/*
 * Carries one login request: a LoginBy choice plus string identifiers for several account
 * providers and for the device. ReadKey fills one member per numbered key and Write emits the same
 * numbers, 1 to 14. Both methods must therefore change together when a member is added or
 * renumbered. Members left at their defaults are not written, so a reader sees them at their
 * initial values.
 */
using System;
using raksha;

namespace com.torvinex.rpc.userservice
{
	public class ReqAllInOneLogin : RakshaItem {

		// Members
		public LoginBy loginBy;
		public string cinta = "";
		public string username = "";
		public string googlePlayId = "";
		public string googleVerification = "";
		public string gameCenterId = "";
		public string facebookId = "";
		public string OtherUserID = "";
		public string channelID = "";
		public string deviceName = "";
		public string deviceId = "";
		public string deviceModel = "";
		public string os = "";
		public string accessCode = "";

		public ReqAllInOneLogin()
		{
		}

		/// <summary>
		/// Maps key numbers 1 to 14 onto members. Each case simply assigns, so a key that arrives
		/// twice leaves the later value in place.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: loginBy
				case 1: {
					// The cast accepts any integer, so a value with no LoginBy name is stored as
					// is rather than rejected.
					this.loginBy = (LoginBy)_input.ReadInt();
					break;
				}
				// field: cinta
				case 2: {
					this.cinta = _input.ReadString();
					break;
				}
				// field: username
				case 3: {
					this.username = _input.ReadString();
					break;
				}
				// field: googlePlayId
				case 4: {
					this.googlePlayId = _input.ReadString();
					break;
				}
				// field: googleVerification
				case 5: {
					this.googleVerification = _input.ReadString();
					break;
				}
				// field: gameCenterId
				case 6: {
					this.gameCenterId = _input.ReadString();
					break;
				}
				// field: facebookId
				case 7: {
					this.facebookId = _input.ReadString();
					break;
				}
				// field: OtherUserID
				case 8: {
					this.OtherUserID = _input.ReadString();
					break;
				}
				// field: channelID
				case 9: {
					this.channelID = _input.ReadString();
					break;
				}
				// field: deviceName
				case 10: {
					this.deviceName = _input.ReadString();
					break;
				}
				// field: deviceId
				case 11: {
					this.deviceId = _input.ReadString();
					break;
				}
				// field: deviceModel
				case 12: {
					this.deviceModel = _input.ReadString();
					break;
				}
				// field: os
				case 13: {
					this.os = _input.ReadString();
					break;
				}
				// field: accessCode
				case 14: {
					this.accessCode = _input.ReadString();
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
		/// Writes keys in ascending order and skips every member equal to its default: a LoginBy of
		/// 0 and null or empty strings. A null string and an empty one therefore both read back as
		/// empty, because the receiving object keeps its initializer.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.loginBy != default(LoginBy)) {
				_output.Write(1, (int)this.loginBy);
			}
			if (!string.IsNullOrEmpty(this.cinta)) {
				_output.Write(2, this.cinta);
			}
			if (!string.IsNullOrEmpty(this.username)) {
				_output.Write(3, this.username);
			}
			if (!string.IsNullOrEmpty(this.googlePlayId)) {
				_output.Write(4, this.googlePlayId);
			}
			if (!string.IsNullOrEmpty(this.googleVerification)) {
				_output.Write(5, this.googleVerification);
			}
			if (!string.IsNullOrEmpty(this.gameCenterId)) {
				_output.Write(6, this.gameCenterId);
			}
			if (!string.IsNullOrEmpty(this.facebookId)) {
				_output.Write(7, this.facebookId);
			}
			if (!string.IsNullOrEmpty(this.OtherUserID)) {
				_output.Write(8, this.OtherUserID);
			}
			if (!string.IsNullOrEmpty(this.channelID)) {
				_output.Write(9, this.channelID);
			}
			if (!string.IsNullOrEmpty(this.deviceName)) {
				_output.Write(10, this.deviceName);
			}
			if (!string.IsNullOrEmpty(this.deviceId)) {
				_output.Write(11, this.deviceId);
			}
			if (!string.IsNullOrEmpty(this.deviceModel)) {
				_output.Write(12, this.deviceModel);
			}
			if (!string.IsNullOrEmpty(this.os)) {
				_output.Write(13, this.os);
			}
			if (!string.IsNullOrEmpty(this.accessCode)) {
				_output.Write(14, this.accessCode);
			}
		}
	}
}
