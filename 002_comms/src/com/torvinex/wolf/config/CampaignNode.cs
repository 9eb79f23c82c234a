/*
 * A single node on a campaign. It points at a campaign level by id and carries difficulty and
 * troop XP tuning, the rewards for winning and up to three dialog scripts. ReadKey and Write map
 * the fields to keys 1 to 9. campaignLevel resolves campaignLevel_id through GameConfig on demand
 * and caches it.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CampaignNode : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string campaignLevel_id = "";
		public int difficultyPower;
		public float troopXpMultiplier;
		public BaseReward[] winRewards = new BaseReward[0];
		public DialogScript startDialog;
		public DialogScript endWinDialog;
		public DialogScript endLoseDialog;

		private CampaignLevel _campaignLevel;

		[JsonIgnore]
		public CampaignLevel campaignLevel
		{
			get {
				// The level is refetched only when _IsPropertyDirty flags the cached level against
				// campaignLevel_id. Otherwise the stored object is returned without a lookup.
				if (_IsPropertyDirty(_campaignLevel, campaignLevel_id)) {
					_campaignLevel = GetDb<GameConfig>().GetCampaignLevelById(campaignLevel_id);
				}
				return _campaignLevel;
			}
		}

		public CampaignNode()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: campaignLevel_id
				case 3: {
					this.campaignLevel_id = _input.ReadString();
					break;
				}
				// field: difficultyPower
				case 4: {
					this.difficultyPower = _input.ReadInt();
					break;
				}
				// field: troopXpMultiplier
				case 5: {
					this.troopXpMultiplier = _input.ReadFloat();
					break;
				}
				// field: winRewards
				case 6: {
					// Unlike the other object lists, this read passes BaseReward.ReadAndCreate.
					// Element construction is therefore left to that factory rather than to the
					// type argument alone.
					this.winRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
					break;
				}
				// field: startDialog
				case 7: {
					this.startDialog = (DialogScript)_input.ReadObject(typeof(DialogScript));
					break;
				}
				// field: endWinDialog
				case 8: {
					this.endWinDialog = (DialogScript)_input.ReadObject(typeof(DialogScript));
					break;
				}
				// field: endLoseDialog
				case 9: {
					this.endLoseDialog = (DialogScript)_input.ReadObject(typeof(DialogScript));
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
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.campaignLevel_id)) {
				_output.Write(3, this.campaignLevel_id);
			}
			if (this.difficultyPower != 0) {
				_output.Write(4, this.difficultyPower);
			}
			// A multiplier of exactly 0 is not written and reads back as the default 0, so 0 and a
			// missing key give the same result. A value such as 1.5 is written under key 5.
			if (this.troopXpMultiplier != 0) {
				_output.Write(5, this.troopXpMultiplier);
			}
			_output.Write(6, this.winRewards);
			// Each dialog is optional: a null script is omitted and stays null after reading.
			if (this.startDialog != null) {
				_output.Write(7, this.startDialog);
			}
			if (this.endWinDialog != null) {
				_output.Write(8, this.endWinDialog);
			}
			if (this.endLoseDialog != null) {
				_output.Write(9, this.endLoseDialog);
			}
		}
	}
}
