using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqConsumeChest : RakshaItem {

		// Members
		public string chestId = "";

		public ReqConsumeChest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: chestId
				case 1: {
					this.chestId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.chestId)) {
				_output.Write(1, this.chestId);
			}
		}
	}
}
