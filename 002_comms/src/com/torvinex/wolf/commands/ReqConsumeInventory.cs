/*
 * Sends a BaseReward together with its claim data as two nested objects. Each is written only when
 * not null and stays null on the reader when its key is missing.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqConsumeInventory : RakshaItem {

		// Members
		public BaseReward reward;
		public RewardClaimDataTO data;

		public ReqConsumeInventory()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: reward
				case 1: {
					// The reward is built by BaseReward.ReadAndCreate rather than by ReadObject
					// with a fixed type, so that factory decides how it is decoded.
					this.reward = BaseReward.ReadAndCreate(_input);
					break;
				}
				// field: data
				case 2: {
					this.data = (RewardClaimDataTO)_input.ReadObject(typeof(RewardClaimDataTO));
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
			if (this.data != null) {
				_output.Write(2, this.data);
			}
		}
	}
}
