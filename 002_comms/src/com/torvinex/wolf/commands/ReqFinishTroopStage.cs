/*
 * Reports the end of a troop stage: a finish timestamp, the troop id before and after, and the
 * rewards earned. Numbers and strings are left out at their defaults, and rewards are left out
 * when null or empty.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqFinishTroopStage : RakshaItem {

		// Members
		public long finishTimestamp;
		public string troopIdBefore = "";
		public string troopIdAfter = "";
		public BaseReward[] rewards = new BaseReward[0];

		public ReqFinishTroopStage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: finishTimestamp
				case 1: {
					// Here the timestamp takes key 1, unlike the id-first layout of the building
					// and combiner finish messages, so key numbers cannot be inferred from what a
					// field means.
					this.finishTimestamp = _input.ReadLong();
					break;
				}
				// field: troopIdBefore
				case 2: {
					this.troopIdBefore = _input.ReadString();
					break;
				}
				// field: troopIdAfter
				case 3: {
					this.troopIdAfter = _input.ReadString();
					break;
				}
				// field: rewards
				case 4: {
					// Each reward is created through BaseReward.ReadAndCreate. An absent key
					// leaves the empty array from the initializer.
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
			if (this.finishTimestamp != 0) {
				_output.Write(1, this.finishTimestamp);
			}
			if (!string.IsNullOrEmpty(this.troopIdBefore)) {
				_output.Write(2, this.troopIdBefore);
			}
			if (!string.IsNullOrEmpty(this.troopIdAfter)) {
				_output.Write(3, this.troopIdAfter);
			}
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(4, this.rewards);
			}
		}
	}
}
