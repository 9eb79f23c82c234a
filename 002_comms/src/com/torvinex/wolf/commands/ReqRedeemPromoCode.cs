using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqRedeemPromoCode : RakshaItem {

		// Members
		public string code = "";

		public ReqRedeemPromoCode()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: code
				case 1: {
					this.code = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.code)) {
				_output.Write(1, this.code);
			}
		}
	}
}
