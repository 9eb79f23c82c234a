/*
 * Links a faction id to a prefab asset id and resolves both lazily: faction through
 * GetFactionConfigById and prefab through GetUnityAssetById. Each is cached and fetched again only
 * when _IsPropertyDirty returns true. Only the two ids are read and written, each under its own
 * key and only when non-empty.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FactionPrefab : RakshaItem {

		// Members
		public string faction_id = "";
		public string prefab_id = "";

		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get {
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}

		private UnityAsset _prefab;

		[JsonIgnore]
		public UnityAsset prefab
		{
			get {
				if (_IsPropertyDirty(_prefab, prefab_id)) {
					_prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
				}
				return _prefab;
			}
		}

		public FactionPrefab()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction_id
				case 1: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: prefab_id
				case 2: {
					this.prefab_id = _input.ReadString();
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
			// An empty faction_id writes no key 1 and reads back as the empty initializer.
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(1, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.prefab_id)) {
				_output.Write(2, this.prefab_id);
			}
		}
	}
}
