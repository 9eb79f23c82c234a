/*
 * User service response with a status, an error code and an optional all-in-one login body, as
 * tagged proto fields.
 */
using System;
using raksha;

namespace com.torvinex.rpc.userservice
{
	public class BaseResp : RakshaItem {

		// Members
		public ReqRepStatus status;
		public int errorCode;
		public RespAllInOneLogin respAllInOneLogin;

		public BaseResp()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: status
				case 1: {
					this.status = (ReqRepStatus)_input.ReadInt();
					break;
				}
				// field: errorCode
				case 2: {
					this.errorCode = _input.ReadInt();
					break;
				}
				// field: respAllInOneLogin
				case 3: {
					// Stays null when the response carries no login body.
					this.respAllInOneLogin = (RespAllInOneLogin)_input.ReadObject(typeof(RespAllInOneLogin));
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
			// A default status, a zero error code and a null body are left out. Reading an empty
			// message gives those same values back.
			if (this.status != default(ReqRepStatus)) {
				_output.Write(1, (int)this.status);
			}
			if (this.errorCode != 0) {
				_output.Write(2, this.errorCode);
			}
			if (this.respAllInOneLogin != null) {
				_output.Write(3, this.respAllInOneLogin);
			}
		}
	}
}
