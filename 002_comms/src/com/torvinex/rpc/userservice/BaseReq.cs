/*
 * Request envelope for the user service, holding a request id, a type, an authentication ticket
 * and login bodies. Each nested message is read and written as its own object under a tag.
 */
using System;
using raksha;

namespace com.torvinex.rpc.userservice
{
	public class BaseReq : RakshaItem {

		// Members
		public int id;
		public ReqRepType type;
		public string authenticationTicket = "";
		public ReqLogin reqLogin;
		public ReqRecoverLogin reqRecoverLogin;
		public ReqAllInOneLogin reqAllInOneLogin;

		public BaseReq()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadInt();
					break;
				}
				// field: type
				case 2: {
					this.type = (ReqRepType)_input.ReadInt();
					break;
				}
				// field: authenticationTicket
				case 3: {
					this.authenticationTicket = _input.ReadString();
					break;
				}
				// field: reqLogin
				case 4: {
					// Nested bodies are decoded into their own types, and a body absent from the
					// stream stays null.
					this.reqLogin = (ReqLogin)_input.ReadObject(typeof(ReqLogin));
					break;
				}
				// field: reqRecoverLogin
				case 5: {
					this.reqRecoverLogin = (ReqRecoverLogin)_input.ReadObject(typeof(ReqRecoverLogin));
					break;
				}
				// field: reqAllInOneLogin
				case 6: {
					this.reqAllInOneLogin = (ReqAllInOneLogin)_input.ReadObject(typeof(ReqAllInOneLogin));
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
			// A zero id, the default type and an empty ticket are not written, and a reader keeps
			// those same defaults. Each login body goes out only when it is non-null.
			if (this.id != 0) {
				_output.Write(1, this.id);
			}
			if (this.type != default(ReqRepType)) {
				_output.Write(2, (int)this.type);
			}
			if (!string.IsNullOrEmpty(this.authenticationTicket)) {
				_output.Write(3, this.authenticationTicket);
			}
			if (this.reqLogin != null) {
				_output.Write(4, this.reqLogin);
			}
			if (this.reqRecoverLogin != null) {
				_output.Write(5, this.reqRecoverLogin);
			}
			if (this.reqAllInOneLogin != null) {
				_output.Write(6, this.reqAllInOneLogin);
			}
		}
	}
}
