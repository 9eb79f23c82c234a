/*
 * Pairs a count with a reward and converts them to and from the keyed stream under keys 1 and 2.
 * The reward is built by the BaseReward.ReadAndCreate factory rather than a typed ReadObject call.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class InventoryItemTO : RakshaItem {

		// Members
		public int count;
		public BaseReward reward;

		public InventoryItemTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: count
				case 1: {
					this.count = _input.ReadInt();
					break;
				}
				// field: reward
				case 2: {
					// The factory reads from the input itself, and the field keeps the instance it
					// returns.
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
			if (this.count != 0) {
				_output.Write(1, this.count);
			}
			// A null reward is skipped, and a count of 0 is skipped too.
			if (this.reward != null) {
				_output.Write(2, this.reward);
			}
		}
	}
}
