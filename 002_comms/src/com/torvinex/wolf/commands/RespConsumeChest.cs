/*
 * Carries an array of BaseReward under key 1, written only when the array is non-empty.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespConsumeChest : RakshaItem {

		// Members
		public BaseReward[] rewards = new BaseReward[0];

		public RespConsumeChest()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: rewards
				case 1: {
					// Unlike the other array reads in these classes, this one also passes
					// BaseReward.ReadAndCreate to ReadObjects along with the type.
					this.rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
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
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(1, this.rewards);
			}
		}
	}
}
