/*
 * Replacement name, description, icon and image for a chest when it is shown for one faction,
 * selected by faction_id. ReadKey and Write carry the five strings under keys 1 to 5 and leave out
 * empty ones. The faction, icon and uiImage properties look up their ids in GameConfig when first
 * used. Each has its own cache, refreshed when _IsPropertyDirty flags it.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ChestFactionOverrides : RakshaItem {

		// Members
		public string faction_id = "";
		public string name = "";
		public string descr = "";
		public string icon_id = "";
		public string uiImage_id = "";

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

		/// <summary>
		/// The image is resolved with GetScalingSpriteById rather than GetUnityAssetById, so
		/// uiImage_id must name a scaling sprite, not a Unity asset.
		/// </summary>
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

		public ChestFactionOverrides()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: faction_id
				case 1: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: descr
				case 3: {
					this.descr = _input.ReadString();
					break;
				}
				// field: icon_id
				case 4: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: uiImage_id
				case 5: {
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
			// Because empty strings are omitted, an override that sets only a name sends keys 1
			// and 2. descr, icon_id and uiImage_id then stay "" on read.
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(1, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.descr)) {
				_output.Write(3, this.descr);
			}
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(4, this.icon_id);
			}
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(5, this.uiImage_id);
			}
		}
	}
}
