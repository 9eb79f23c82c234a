/*
 * Holds one reward entry as a message of three numbered fields and converts it both ways. ReadKey
 * fills the field that matches each key it is handed. Write emits only the fields that differ from
 * their defaults, so an absent field reads back as its initial value.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RewardTO : RakshaItem {

		// Members
		public string id = "";
		public BaseReward rewardTemplate;
		public bool claimed;

		public RewardTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: rewardTemplate
				case 2: {
					this.rewardTemplate = BaseReward.ReadAndCreate(_input);
					break;
				}
				// field: claimed
				case 3: {
					this.claimed = _input.ReadBool();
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (this.rewardTemplate != null) {
				_output.Write(2, this.rewardTemplate);
			}
			// A false claimed is never sent, so a reader keeps its own default of false.
			if (this.claimed) {
				_output.Write(3, this.claimed);
			}
		}
	}
}
