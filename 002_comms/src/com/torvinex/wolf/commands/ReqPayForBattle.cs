/*
 * Pays for a battle with the BattleType, a battle id, a nested CampaignBattleInfoTO, a list of
 * Resources to spend and the stone harvest time. Each field is written only when set, so a battle
 * paid with no resources carries no key 4.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayForBattle : RakshaItem {

		// Members
		public BattleType battleType;
		public string battleId = "";
		public CampaignBattleInfoTO campaignBattleInfo;
		public Resource[] spendResource = new Resource[0];
		public long stoneHarvestTime;

		public ReqPayForBattle()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleType
				case 1: {
					// The enum cast keeps any integer, including values that no BattleType member
					// names.
					this.battleType = (BattleType)_input.ReadInt();
					break;
				}
				// field: battleId
				case 2: {
					this.battleId = _input.ReadString();
					break;
				}
				// field: campaignBattleInfo
				case 3: {
					this.campaignBattleInfo = (CampaignBattleInfoTO)_input.ReadObject(typeof(CampaignBattleInfoTO));
					break;
				}
				// field: spendResource
				case 4: {
					// spendResource is replaced as a whole by the decoded array. When key 4 is
					// absent, it stays the initial empty array.
					this.spendResource = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: stoneHarvestTime
				case 5: {
					this.stoneHarvestTime = _input.ReadLong();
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
			if (this.battleType != default(BattleType)) {
				_output.Write(1, (int)this.battleType);
			}
			if (!string.IsNullOrEmpty(this.battleId)) {
				_output.Write(2, this.battleId);
			}
			if (this.campaignBattleInfo != null) {
				_output.Write(3, this.campaignBattleInfo);
			}
			if (this.spendResource != null && this.spendResource.Length > 0) {
				_output.Write(4, this.spendResource);
			}
			// A stoneHarvestTime of 0 is left out and reads back as 0.
			if (this.stoneHarvestTime != 0) {
				_output.Write(5, this.stoneHarvestTime);
			}
		}
	}
}
