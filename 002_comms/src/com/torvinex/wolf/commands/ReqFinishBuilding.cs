/*
 * Reports that a building finished, naming the building, the template it upgraded to and the
 * rewards granted. Rewards are a BaseReward array decoded element by element.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqFinishBuilding : RakshaItem {

		// Members
		public int buildingId;
		public string upgradeTargetTemplateId = "";
		public BaseReward[] rewards = new BaseReward[0];

		public ReqFinishBuilding()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: upgradeTargetTemplateId
				case 2: {
					this.upgradeTargetTemplateId = _input.ReadString();
					break;
				}
				// field: rewards
				case 3: {
					// ReadObjects is given ReadAndCreate as the reader for each element, so every
					// reward is built by that factory rather than by the element type alone.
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
			if (this.buildingId != 0) {
				_output.Write(1, this.buildingId);
			}
			if (!string.IsNullOrEmpty(this.upgradeTargetTemplateId)) {
				_output.Write(2, this.upgradeTargetTemplateId);
			}
			// An empty array is treated like null and skipped.
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(3, this.rewards);
			}
		}
	}
}
