/*
 * Holds a login lookup: a key string and the LookupKeyType saying how to interpret it, serialized
 * under keys 1 and 2.
 */
using System;
using raksha;

namespace com.torvinex.rpc.userservice
{
	public class ReqLogin : RakshaItem {

		// Members
		public string key = "";
		public LookupKeyType type;

		public ReqLogin()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: key
				case 1: {
					this.key = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					this.type = (LookupKeyType)_input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.key)) {
				_output.Write(1, this.key);
			}
			// USERNAME is 0, so a USERNAME lookup never writes key 2. The reader then falls back
			// to the default, which is again USERNAME.
			if (this.type != default(LookupKeyType)) {
				_output.Write(2, (int)this.type);
			}
		}
	}
}
