using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqCheckOrderDropping : RakshaItem {

		// Members
		public string clide = "";

		public ReqCheckOrderDropping()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: clide
				case 1: {
					this.clide = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(1, this.clide);
			}
		}
	}
}
