/*
 * Header a server sends back, holding the token and a numeric status as tagged proto fields.
 */
using System;
using raksha;

namespace com.torvinex.network.proto
{
	public class ServerClientMessageHeader : RakshaItem {

		// Members
		public string tokenid = "";
		public int status;

		public ServerClientMessageHeader()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: tokenid
				case 1: {
					this.tokenid = _input.ReadString();
					break;
				}
				// field: status
				case 2: {
					this.status = _input.ReadInt();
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
			// A status of 0 and an empty token are left out, and a reader then keeps 0 and the
			// empty string.
			if (!string.IsNullOrEmpty(this.tokenid)) {
				_output.Write(1, this.tokenid);
			}
			if (this.status != 0) {
				_output.Write(2, this.status);
			}
		}
	}
}
