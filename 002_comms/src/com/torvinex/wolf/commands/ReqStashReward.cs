using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqStashReward : RakshaItem {

		// Members
		public string rewardId = "";

		public ReqStashReward()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: rewardId
				case 1: {
					this.rewardId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.rewardId)) {
				_output.Write(1, this.rewardId);
			}
		}
	}
}
