/*
 * Carries a BattleResultTO and a BaseReward array as fields 1 and 2.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSaveBattle : RakshaItem {

		// Members
		public BattleResultTO battleResult;
		public BaseReward[] rewards = new BaseReward[0];

		public ReqSaveBattle()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleResult
				case 1: {
					this.battleResult = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
					break;
				}
				// field: rewards
				case 2: {
					// Rewards are built through BaseReward.ReadAndCreate and replace the whole
					// array.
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
			if (this.battleResult != null) {
				_output.Write(1, this.battleResult);
			}
			// Null or empty rewards are skipped, and a reader then holds the empty initializer
			// array.
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(2, this.rewards);
			}
		}
	}
}
