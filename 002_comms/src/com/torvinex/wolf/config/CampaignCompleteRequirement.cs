/*
 * Extends RequirementTemplate with a campaign id and a count of completed nodes. The id is
 * resolved on demand to a CampaignGroup through GetCampaignGroupById.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CampaignCompleteRequirement : RequirementTemplate {

		// Members
		public string campaign_id = "";
		public uint numNodesComplete;

		private CampaignGroup _campaign;

		[JsonIgnore]
		public CampaignGroup campaign
		{
			get {
				// The lookup runs only when _IsPropertyDirty returns true for the cache and
				// campaign_id. Otherwise the stored group is returned.
				if (_IsPropertyDirty(_campaign, campaign_id)) {
					_campaign = GetDb<GameConfig>().GetCampaignGroupById(campaign_id);
				}
				return _campaign;
			}
		}

		public CampaignCompleteRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: campaign_id
				case 3: {
					this.campaign_id = _input.ReadString();
					break;
				}
				// field: numNodesComplete
				case 4: {
					this.numNodesComplete = _input.ReadUint();
					break;
				}
				// Keys not listed go to RequirementTemplate.ReadKey, so keys 3 and 4 must not
				// overlap any key the base reads.
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.campaign_id)) {
				_output.Write(3, this.campaign_id);
			}
			// The count is unsigned, and 0 is not written, so a reader without key 4 gets 0.
			if (this.numNodesComplete != 0) {
				_output.Write(4, this.numNodesComplete);
			}
		}
	}
}
