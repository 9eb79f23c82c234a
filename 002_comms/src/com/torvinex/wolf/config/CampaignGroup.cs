/*
 * Holds one campaign group record of the game config: display text, an optional battle cost, and
 * id lists naming campaign nodes and other campaign groups. ReadKey fills the fields one numbered
 * key at a time from a ProtoInput, and Write emits them under the same numbers, so both switches
 * must agree. The JsonIgnore properties turn the stored ids into objects through the GameConfig
 * database when first read and keep the result. Only the ids themselves are serialized.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CampaignGroup : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public string uiIcon_id = "";
		public Resource battleCost;
		public string[] nodes_ids = new string[0];
		public string[] equivalentCampaigns_ids = new string[0];

		/// <summary>
		/// Cache for uiIcon. It is refetched whenever _IsPropertyDirty reports it out of step with
		/// uiIcon_id, and otherwise returned without a lookup.
		/// </summary>
		private UnityAsset _uiIcon;

		[JsonIgnore]
		public UnityAsset uiIcon
		{
			get {
				if (_IsPropertyDirty(_uiIcon, uiIcon_id)) {
					_uiIcon = GetDb<GameConfig>().GetUnityAssetById(uiIcon_id);
				}
				return _uiIcon;
			}
		}

		private CampaignNode[] _nodes;

		[JsonIgnore]
		public CampaignNode[] nodes
		{
			get {
				// The cache is rebuilt only when it is missing or its length differs from
				// nodes_ids. For example, after nodes_ids grows from 2 to 3 ids, the next read
				// converts all three again. Replacing it with another 2-id array keeps the earlier
				// resolved objects.
				if (_nodes == null || _nodes.Length != nodes_ids.Length) {
					var _db = GetDb<GameConfig>();
					_nodes = Array.ConvertAll(nodes_ids, _db.GetCampaignNodeById);
				}
				return _nodes;
			}
		}

		private CampaignGroup[] _equivalentCampaigns;

		[JsonIgnore]
		public CampaignGroup[] equivalentCampaigns
		{
			get {
				if (_equivalentCampaigns == null || _equivalentCampaigns.Length != equivalentCampaigns_ids.Length) {
					var _db = GetDb<GameConfig>();
					_equivalentCampaigns = Array.ConvertAll(equivalentCampaigns_ids, _db.GetCampaignGroupById);
				}
				return _equivalentCampaigns;
			}
		}

		public CampaignGroup()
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
				// field: description
				case 3: {
					this.description = _input.ReadString();
					break;
				}
				// field: uiIcon_id
				case 4: {
					this.uiIcon_id = _input.ReadString();
					break;
				}
				// field: battleCost
				case 5: {
					this.battleCost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: nodes_ids
				case 6: {
					this.nodes_ids = _input.ReadStrings();
					break;
				}
				// field: equivalentCampaigns_ids
				case 7: {
					this.equivalentCampaigns_ids = _input.ReadStrings();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Empty strings and a null battleCost are left out, so a reader keeps the field
		/// initializers for them. The two id arrays are handed to the output on every call.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(3, this.description);
			}
			if (!string.IsNullOrEmpty(this.uiIcon_id)) {
				_output.Write(4, this.uiIcon_id);
			}
			if (this.battleCost != null) {
				_output.Write(5, this.battleCost);
			}
			_output.Write(6, this.nodes_ids);
			_output.Write(7, this.equivalentCampaigns_ids);
		}
	}
}
