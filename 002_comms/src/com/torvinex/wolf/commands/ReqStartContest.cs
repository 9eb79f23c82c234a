using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqStartContest : RakshaItem {

		// Members
		public string contestId = "";

		public ReqStartContest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: contestId
				case 1: {
					this.contestId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.contestId)) {
				_output.Write(1, this.contestId);
			}
		}
	}
}
