/*
 * Client-side state for the campaign map: which campaign group is shown, plus the current and
 * selected level names, with the group resolved from GameConfig on demand. It extends
 * ClientContext, so its keys start at 2 and any other key is passed to the base reader.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CampaignMapContext : ClientContext {

		// Members
		public string campaign_id = "";
		public string currentLevel = "";
		public string selectedLevel = "";

		private CampaignGroup _campaign;

		[JsonIgnore]
		public CampaignGroup campaign
		{
			get {
				if (_IsPropertyDirty(_campaign, campaign_id)) {
					_campaign = GetDb<GameConfig>().GetCampaignGroupById(campaign_id);
				}
				return _campaign;
			}
		}

		public CampaignMapContext()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: campaign_id
				case 2: {
					this.campaign_id = _input.ReadString();
					break;
				}
				// field: currentLevel
				case 3: {
					this.currentLevel = _input.ReadString();
					break;
				}
				// field: selectedLevel
				case 4: {
					this.selectedLevel = _input.ReadString();
					break;
				}
				default: {
					// Keys not handled here, including 1, go to ClientContext.ReadKey, which skips
					// every key.
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Writes the ClientContext part before this class's keys 2 to 4, mirroring the
			// delegation in ReadKey.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.campaign_id)) {
				_output.Write(2, this.campaign_id);
			}
			if (!string.IsNullOrEmpty(this.currentLevel)) {
				_output.Write(3, this.currentLevel);
			}
			if (!string.IsNullOrEmpty(this.selectedLevel)) {
				_output.Write(4, this.selectedLevel);
			}
		}
	}
}
