using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqAbdicate : RakshaItem {

		// Members
		public string newKingClide = "";

		public ReqAbdicate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: newKingClide
				case 1: {
					this.newKingClide = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.newKingClide)) {
				_output.Write(1, this.newKingClide);
			}
		}
	}
}
