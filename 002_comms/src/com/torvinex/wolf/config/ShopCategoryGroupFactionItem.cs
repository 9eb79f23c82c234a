/*
 * Holds per-faction text and art for a shop group: a faction id and a UI image id, each resolved
 * lazily from GameConfig, plus a headline and body text, under keys 1 to 4.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ShopCategoryGroupFactionItem : RakshaItem {

		// Members
		public string faction_id = "";
		public string headline = "";
		public string bodyText = "";
		public string uiImage_id = "";

		/// <summary>
		/// Cached faction, fetched again through GetFactionConfigById only when _IsPropertyDirty
		/// reports it against faction_id; JsonIgnore keeps it out of JSON.
		/// </summary>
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

		private UnityAsset _uiImage;

		[JsonIgnore]
		public UnityAsset uiImage
		{
			get {
				// Unlike ShopCategory.uiImage, this resolves to a UnityAsset, not a ScalingSprite.
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetUnityAssetById(uiImage_id);
				}
				return _uiImage;
			}
		}

		public ShopCategoryGroupFactionItem()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction_id
				case 1: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: headline
				case 2: {
					this.headline = _input.ReadString();
					break;
				}
				// field: bodyText
				case 3: {
					this.bodyText = _input.ReadString();
					break;
				}
				// field: uiImage_id
				case 4: {
					this.uiImage_id = _input.ReadString();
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
			// All four fields are strings and are written only when non-empty, so an empty or null
			// value reads back as the initial empty string.
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(1, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.headline)) {
				_output.Write(2, this.headline);
			}
			if (!string.IsNullOrEmpty(this.bodyText)) {
				_output.Write(3, this.bodyText);
			}
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(4, this.uiImage_id);
			}
		}
	}
}
