/*
 * Ties a BuildingType to two prefab ids and resolves each id to a UnityAsset through a cached
 * GameConfig lookup.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BuildingInfoTemplate : RakshaItem {

		// Members
		public BuildingType type;
		public string infoPrefab_id = "";
		public string upgradedPrefab_id = "";

		private UnityAsset _infoPrefab;

		[JsonIgnore]
		public UnityAsset infoPrefab
		{
			get {
				// GetUnityAssetById runs only when _IsPropertyDirty returns true. Otherwise the
				// earlier result is returned unchanged.
				if (_IsPropertyDirty(_infoPrefab, infoPrefab_id)) {
					_infoPrefab = GetDb<GameConfig>().GetUnityAssetById(infoPrefab_id);
				}
				return _infoPrefab;
			}
		}

		private UnityAsset _upgradedPrefab;

		[JsonIgnore]
		public UnityAsset upgradedPrefab
		{
			get {
				if (_IsPropertyDirty(_upgradedPrefab, upgradedPrefab_id)) {
					_upgradedPrefab = GetDb<GameConfig>().GetUnityAssetById(upgradedPrefab_id);
				}
				return _upgradedPrefab;
			}
		}

		public BuildingInfoTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					// The int is cast without a range check, so a number with no named
					// BuildingType member is kept as it is.
					this.type = (BuildingType)_input.ReadInt();
					break;
				}
				// field: infoPrefab_id
				case 2: {
					this.infoPrefab_id = _input.ReadString();
					break;
				}
				// field: upgradedPrefab_id
				case 3: {
					this.upgradedPrefab_id = _input.ReadString();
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
			// Unspecified is 0, the enum default, so it is never written. A reader that finds no
			// key 1 gets Unspecified back.
			if (this.type != default(BuildingType)) {
				_output.Write(1, (int)this.type);
			}
			if (!string.IsNullOrEmpty(this.infoPrefab_id)) {
				_output.Write(2, this.infoPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.upgradedPrefab_id)) {
				_output.Write(3, this.upgradedPrefab_id);
			}
		}
	}
}
