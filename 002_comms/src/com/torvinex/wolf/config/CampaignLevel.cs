/*
 * Describes one campaign level: its village layout, world triggers, which side the user plays, an
 * optional combiner template, a troop list and loot. ReadKey assigns each numbered key from the
 * input, and Write writes non-default values back under the same keys. combinerAvailable and
 * troopList resolve their ids against GameConfig on demand and cache the objects.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CampaignLevel : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public VillageLayout layout;
		public WorldTrigger[] triggers = new WorldTrigger[0];
		public bool userIsDefender;
		public string combinerAvailable_id = "";
		public string[] troopList_ids = new string[0];
		public Resource[] loot = new Resource[0];
		public bool preRegisterViews;

		private CombinerLevelTemplate _combinerAvailable;

		[JsonIgnore]
		public CombinerLevelTemplate combinerAvailable
		{
			get {
				if (_IsPropertyDirty(_combinerAvailable, combinerAvailable_id)) {
					_combinerAvailable = GetDb<GameConfig>().GetCombinerLevelTemplateById(combinerAvailable_id);
				}
				return _combinerAvailable;
			}
		}

		private TroopUpgradePath[] _troopList;

		[JsonIgnore]
		public TroopUpgradePath[] troopList
		{
			get {
				// Rebuilt when null or when troopList_ids has a different length. Array.ConvertAll
				// keeps order, so troopList[i] corresponds to troopList_ids[i].
				if (_troopList == null || _troopList.Length != troopList_ids.Length) {
					var _db = GetDb<GameConfig>();
					_troopList = Array.ConvertAll(troopList_ids, _db.GetTroopUpgradePathById);
				}
				return _troopList;
			}
		}

		public CampaignLevel()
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
				// field: layout
				case 3: {
					this.layout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
					break;
				}
				// field: triggers
				case 4: {
					// The cast to WorldTrigger[] only succeeds if ReadObjects returns an array of
					// the element type passed in. Each read of key 4 replaces the whole array
					// rather than appending to it.
					this.triggers = (WorldTrigger[])_input.ReadObjects(typeof(WorldTrigger));
					break;
				}
				// field: userIsDefender
				case 5: {
					this.userIsDefender = _input.ReadBool();
					break;
				}
				// field: combinerAvailable_id
				case 6: {
					this.combinerAvailable_id = _input.ReadString();
					break;
				}
				// field: troopList_ids
				case 7: {
					this.troopList_ids = _input.ReadStrings();
					break;
				}
				// field: loot
				case 8: {
					this.loot = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: preRegisterViews
				case 9: {
					this.preRegisterViews = _input.ReadBool();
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
			if (this.layout != null) {
				_output.Write(3, this.layout);
			}
			// Collections are written even when empty, unlike scalar fields, which are skipped at
			// their defaults. False bools are omitted, so reading leaves userIsDefender and
			// preRegisterViews at false.
			_output.Write(4, this.triggers);
			if (this.userIsDefender) {
				_output.Write(5, this.userIsDefender);
			}
			if (!string.IsNullOrEmpty(this.combinerAvailable_id)) {
				_output.Write(6, this.combinerAvailable_id);
			}
			_output.Write(7, this.troopList_ids);
			_output.Write(8, this.loot);
			if (this.preRegisterViews) {
				_output.Write(9, this.preRegisterViews);
			}
		}
	}
}
