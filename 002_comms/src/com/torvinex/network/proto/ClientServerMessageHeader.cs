/*
 * Header sent from client to server with token, version, service, authentication and platform,
 * read and written as tagged proto fields.
 */
using System;
using raksha;

namespace com.torvinex.network.proto
{
	public class ClientServerMessageHeader : RakshaItem {

		// Members
		public string tokenid = "";
		public string version = "";
		public string service = "";
		public string authentication = "";
		public Platform platform;

		public ClientServerMessageHeader()
		{
		}

		/// <summary>
		/// Unknown tags are skipped rather than failing, so headers with extra fields still read.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: tokenid
				case 1: {
					this.tokenid = _input.ReadString();
					break;
				}
				// field: version
				case 2: {
					this.version = _input.ReadString();
					break;
				}
				// field: service
				case 3: {
					this.service = _input.ReadString();
					break;
				}
				// field: authentication
				case 4: {
					this.authentication = _input.ReadString();
					break;
				}
				// field: platform
				case 5: {
					this.platform = (Platform)_input.ReadInt();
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
			// Empty strings and default values are omitted. ios is 0, the default, so it is never
			// written, and a reader that finds no tag 5 keeps ios.
			if (!string.IsNullOrEmpty(this.tokenid)) {
				_output.Write(1, this.tokenid);
			}
			if (!string.IsNullOrEmpty(this.version)) {
				_output.Write(2, this.version);
			}
			if (!string.IsNullOrEmpty(this.service)) {
				_output.Write(3, this.service);
			}
			if (!string.IsNullOrEmpty(this.authentication)) {
				_output.Write(4, this.authentication);
			}
			if (this.platform != default(Platform)) {
				_output.Write(5, (int)this.platform);
			}
		}
	}
}
