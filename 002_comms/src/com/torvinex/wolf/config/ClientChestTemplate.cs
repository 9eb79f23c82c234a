/*
 * Defines a chest as the client sees it: a chest string, display text, icon and image ids,
 * per-faction display overrides, promoted troop upgrade paths and a star count. ReadKey and Write
 * map these to keys 1 to 9. The JsonIgnore properties resolve ids through GameConfig and cache the
 * results. GetShopChestItem goes the other way, searching the config's shop chests for the one
 * that references this template.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ClientChestTemplate : RakshaItem {

		// Members
		public string id = "";
		public string chest = "";
		public string name = "";
		public string descr = "";
		public string icon_id = "";
		public string uiImage_id = "";
		/// <summary>
		/// Each override is a nested ChestFactionOverrides object read whole under key 7, not an id
		/// resolved later.
		/// </summary>
		public ChestFactionOverrides[] factionOverrides = new ChestFactionOverrides[0];
		public string[] promotedTroopUpgradePaths_ids = new string[0];
		public int displayStarsForSpaceBridge;

		private UnityAsset _icon;

		[JsonIgnore]
		public UnityAsset icon
		{
			get {
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}

		private ScalingSprite _uiImage;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get {
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}

		private TroopUpgradePath[] _promotedTroopUpgradePaths;

		[JsonIgnore]
		public TroopUpgradePath[] promotedTroopUpgradePaths
		{
			get {
				// Rebuilt when absent or when its length no longer matches
				// promotedTroopUpgradePaths_ids. Entries keep the order of the ids.
				if (_promotedTroopUpgradePaths == null || _promotedTroopUpgradePaths.Length != promotedTroopUpgradePaths_ids.Length) {
					var _db = GetDb<GameConfig>();
					_promotedTroopUpgradePaths = Array.ConvertAll(promotedTroopUpgradePaths_ids, _db.GetTroopUpgradePathById);
				}
				return _promotedTroopUpgradePaths;
			}
		}

		public ClientChestTemplate()
		{
		}

		/// <summary>
		/// Scans GameConfig.shopChests on every call, with no caching. Null entries are skipped,
		/// and the first entry whose clientChest_id equals this id wins. If none matches it returns
		/// null, so callers must check for null. For example, if the shop chests reference ids x,
		/// y, y, a template with id y gets the second entry.
		/// </summary>
		public ShopChestItem GetShopChestItem()
		{
			foreach (var shopChest in GetDb<GameConfig>().shopChests) {
				if (shopChest != null && shopChest.clientChest_id == id) {
					return shopChest;
				}
			}
			return null;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: chest
				case 2: {
					this.chest = _input.ReadString();
					break;
				}
				// field: name
				case 3: {
					this.name = _input.ReadString();
					break;
				}
				// field: descr
				case 4: {
					this.descr = _input.ReadString();
					break;
				}
				// field: icon_id
				case 5: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: uiImage_id
				case 6: {
					this.uiImage_id = _input.ReadString();
					break;
				}
				// field: factionOverrides
				case 7: {
					this.factionOverrides = (ChestFactionOverrides[])_input.ReadObjects(typeof(ChestFactionOverrides));
					break;
				}
				// field: promotedTroopUpgradePaths_ids
				case 8: {
					this.promotedTroopUpgradePaths_ids = _input.ReadStrings();
					break;
				}
				// field: displayStarsForSpaceBridge
				case 9: {
					this.displayStarsForSpaceBridge = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.chest)) {
				_output.Write(2, this.chest);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(3, this.name);
			}
			if (!string.IsNullOrEmpty(this.descr)) {
				_output.Write(4, this.descr);
			}
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(5, this.icon_id);
			}
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(6, this.uiImage_id);
			}
			// The overrides and promoted paths are written even when empty.
			// displayStarsForSpaceBridge is written only when nonzero.
			_output.Write(7, this.factionOverrides);
			_output.Write(8, this.promotedTroopUpgradePaths_ids);
			if (this.displayStarsForSpaceBridge != 0) {
				_output.Write(9, this.displayStarsForSpaceBridge);
			}
		}
	}
}
