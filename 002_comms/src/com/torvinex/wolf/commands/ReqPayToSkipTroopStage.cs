/*
 * Serializes two troop ids, a long time, a Resource cost and a BaseReward array as fields 1 to 5.
 * ReadKey and Write must keep the same numbering. Write leaves out empty ids, a zero time, a null
 * cost and a null or empty rewards array.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayToSkipTroopStage : RakshaItem {

		// Members
		public string troopIdBefore = "";
		public string troopIdAfter = "";
		public long skipAtTime;
		public Resource cost;
		public BaseReward[] rewards = new BaseReward[0];

		public ReqPayToSkipTroopStage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopIdBefore
				case 1: {
					this.troopIdBefore = _input.ReadString();
					break;
				}
				// field: troopIdAfter
				case 2: {
					this.troopIdAfter = _input.ReadString();
					break;
				}
				// field: skipAtTime
				case 3: {
					this.skipAtTime = _input.ReadLong();
					break;
				}
				// field: cost
				case 4: {
					this.cost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: rewards
				case 5: {
					// The decoded array replaces rewards wholesale. Unlike the Resource reads,
					// ReadObjects here also receives BaseReward.ReadAndCreate to build the
					// elements.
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
			if (!string.IsNullOrEmpty(this.troopIdBefore)) {
				_output.Write(1, this.troopIdBefore);
			}
			if (!string.IsNullOrEmpty(this.troopIdAfter)) {
				_output.Write(2, this.troopIdAfter);
			}
			if (this.skipAtTime != 0) {
				_output.Write(3, this.skipAtTime);
			}
			if (this.cost != null) {
				_output.Write(4, this.cost);
			}
			// Null and empty are both skipped. After a round trip, a null rewards comes back as
			// the empty array from the field initializer.
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(5, this.rewards);
			}
		}
	}
}
