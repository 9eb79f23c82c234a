using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSelectFaction : RakshaItem {

		// Members
		public string factionId = "";

		public ReqSelectFaction()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: factionId
				case 1: {
					this.factionId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.factionId)) {
				_output.Write(1, this.factionId);
			}
		}
	}
}
