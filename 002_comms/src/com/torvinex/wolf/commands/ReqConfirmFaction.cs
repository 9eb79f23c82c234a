using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqConfirmFaction : RakshaItem {

		// Members
		public bool swap;

		public ReqConfirmFaction()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: swap
				case 1: {
					this.swap = _input.ReadBool();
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
			if (this.swap) {
				_output.Write(1, this.swap);
			}
		}
	}
}
