using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseBundleItem : RakshaItem {

		// Members
		public BaseReward reward;

		public InAppPurchaseBundleItem()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: reward
				case 1: {
					this.reward = BaseReward.ReadAndCreate(_input);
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
			if (this.reward != null) {
				_output.Write(1, this.reward);
			}
		}
	}
}
