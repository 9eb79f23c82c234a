/*
 * Pays to skip a building's remaining time, giving the building id, the template it upgrades to,
 * the Resource spent, the time remaining and any rewards granted. Strings and numbers drop out at
 * their defaults, spent drops out when null, and rewards drop out when null or empty.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayToSkipBuilding : RakshaItem {

		// Members
		public int buildingId;
		public string upgradeTargetTemplateId = "";
		public Resource spent;
		public long timeRemaining;
		public BaseReward[] rewards = new BaseReward[0];

		public ReqPayToSkipBuilding()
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
				// field: spent
				case 3: {
					// spent is a nested Resource, and a missing key 3 leaves it null.
					this.spent = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: timeRemaining
				case 4: {
					this.timeRemaining = _input.ReadLong();
					break;
				}
				// field: rewards
				case 5: {
					// Rewards are built per element through BaseReward.ReadAndCreate, as in the
					// finish messages.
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
			if (this.spent != null) {
				_output.Write(3, this.spent);
			}
			if (this.timeRemaining != 0) {
				// A timeRemaining of 0 is not sent, so a skip with no time left looks on the wire
				// like one with the field unset.
				_output.Write(4, this.timeRemaining);
			}
			if (this.rewards != null && this.rewards.Length > 0) {
				_output.Write(5, this.rewards);
			}
		}
	}
}
