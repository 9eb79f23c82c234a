/*
 * Identifies a campaign group and node for a battle and converts the pair to and from the keyed
 * stream under keys 1 and 2. A null or empty id is not written and reads back as "".
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class CampaignBattleInfoTO : RakshaItem {

		// Members
		public string campaignGroupId = "";
		public string campaignNodeId = "";

		public CampaignBattleInfoTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: campaignGroupId
				case 1: {
					this.campaignGroupId = _input.ReadString();
					break;
				}
				// field: campaignNodeId
				case 2: {
					this.campaignNodeId = _input.ReadString();
					break;
				}
				// Unknown keys are skipped, so both ids keep their values from earlier keys or
				// their defaults.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.campaignGroupId)) {
				_output.Write(1, this.campaignGroupId);
			}
			if (!string.IsNullOrEmpty(this.campaignNodeId)) {
				_output.Write(2, this.campaignNodeId);
			}
		}
	}
}
