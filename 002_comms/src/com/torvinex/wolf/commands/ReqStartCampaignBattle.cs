/*
 * Carries a campaign group id, a campaign node id and a BattleSetupTO as fields 1 to 3. ReadKey
 * and Write keep matching numbers, and Write leaves out empty strings and a null setup.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqStartCampaignBattle : RakshaItem {

		// Members
		public string campaignGroupId = "";
		public string campaignNodeId = "";
		public BattleSetupTO initialBattleSetup;

		public ReqStartCampaignBattle()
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
				// field: initialBattleSetup
				case 3: {
					// The setup is read as a whole BattleSetupTO object; if field 3 is absent,
					// initialBattleSetup remains null.
					this.initialBattleSetup = (BattleSetupTO)_input.ReadObject(typeof(BattleSetupTO));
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
			// Empty and null ids are both omitted, so both read back as the empty string.
			if (!string.IsNullOrEmpty(this.campaignGroupId)) {
				_output.Write(1, this.campaignGroupId);
			}
			if (!string.IsNullOrEmpty(this.campaignNodeId)) {
				_output.Write(2, this.campaignNodeId);
			}
			if (this.initialBattleSetup != null) {
				_output.Write(3, this.initialBattleSetup);
			}
		}
	}
}
