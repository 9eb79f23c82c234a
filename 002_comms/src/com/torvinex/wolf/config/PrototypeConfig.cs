/*
 * Lists troop ids, shuttle ids and a campaign level id, and resolves them on demand to GameConfig
 * objects through JSON-ignored properties. Only the id fields are read and written, under keys 1
 * to 3; the resolved arrays and object are caches.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class PrototypeConfig : RakshaItem {

		// Members
		public string[] troops_ids = new string[0];
		public string[] shuttles_ids = new string[0];
		public string campaignLevel_id = "";

		private TroopTemplate[] _troops;

		[JsonIgnore]
		public TroopTemplate[] troops
		{
			get {
				// The cache is rebuilt when it is null or its length differs from troops_ids; with
				// three ids and a cached array of three, no lookup runs. Array.ConvertAll keeps
				// order, so troops[i] matches troops_ids[i].
				if (_troops == null || _troops.Length != troops_ids.Length) {
					var _db = GetDb<GameConfig>();
					_troops = Array.ConvertAll(troops_ids, _db.GetTroopById);
				}
				return _troops;
			}
		}

		private ShuttleTemplate[] _shuttles;

		[JsonIgnore]
		public ShuttleTemplate[] shuttles
		{
			get {
				// Same rule as troops: rebuilt only on null or a count mismatch with shuttles_ids.
				if (_shuttles == null || _shuttles.Length != shuttles_ids.Length) {
					var _db = GetDb<GameConfig>();
					_shuttles = Array.ConvertAll(shuttles_ids, _db.GetShuttleTemplateById);
				}
				return _shuttles;
			}
		}

		private CampaignLevel _campaignLevel;

		[JsonIgnore]
		public CampaignLevel campaignLevel
		{
			get {
				if (_IsPropertyDirty(_campaignLevel, campaignLevel_id)) {
					_campaignLevel = GetDb<GameConfig>().GetCampaignLevelById(campaignLevel_id);
				}
				return _campaignLevel;
			}
		}

		public PrototypeConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troops_ids
				case 1: {
					this.troops_ids = _input.ReadStrings();
					break;
				}
				// field: shuttles_ids
				case 2: {
					this.shuttles_ids = _input.ReadStrings();
					break;
				}
				// field: campaignLevel_id
				case 3: {
					this.campaignLevel_id = _input.ReadString();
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
			_output.Write(1, this.troops_ids);
			_output.Write(2, this.shuttles_ids);
			if (!string.IsNullOrEmpty(this.campaignLevel_id)) {
				_output.Write(3, this.campaignLevel_id);
			}
		}
	}
}
