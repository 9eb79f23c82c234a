/*
 * Carries two int levels and a BaseReward array as fields 1 to 3, decoded by ReadKey and encoded
 * by Write under the same numbers.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPlayerLevelUp : RakshaItem {

		// Members
		public int levelBefore;
		public int levelAfter;
		public BaseReward[] rewards = new BaseReward[0];

		public ReqPlayerLevelUp()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: levelBefore
				case 1: {
					this.levelBefore = _input.ReadInt();
					break;
				}
				// field: levelAfter
				case 2: {
					this.levelAfter = _input.ReadInt();
					break;
				}
				// field: rewards
				case 3: {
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
			// Level 0 is not written; a reader that finds no field 1 keeps levelBefore at 0, so a
			// real level of 0 still round-trips.
			if (this.levelBefore != 0) {
				_output.Write(1, this.levelBefore);
			}
			if (this.levelAfter != 0) {
				_output.Write(2, this.levelAfter);
			}
			// Both null and empty arrays produce no field 3; reading then yields the initializer's
			// empty array, not null.
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(3, this.rewards);
			}
		}
	}
}
