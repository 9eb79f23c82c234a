/*
 * Holds one recovery code as raksha field 1. Reading takes it from key 1, and writing sends it
 * only when it has text.
 */
using System;
using raksha;

namespace com.torvinex.rpc.userservice
{
	public class ReqRecoverLogin : RakshaItem {

		// Members
		public string recoveryCode = "";

		public ReqRecoverLogin()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: recoveryCode
				case 1: {
					this.recoveryCode = _input.ReadString();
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
			// A null or empty code writes no field, so a reader keeps the default empty string.
			if (!string.IsNullOrEmpty(this.recoveryCode)) {
				_output.Write(1, this.recoveryCode);
			}
		}
	}
}
