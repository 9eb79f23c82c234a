/*
 * Names a sprite asset by id together with Bounds, and resolves the asset lazily as a UnityAsset
 * from GameConfig; keys 1 to 3 hold id, sprite_id and bounds.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ScalingSprite : RakshaItem {

		// Members
		public string id = "";
		public string sprite_id = "";
		public Bounds bounds;

		private UnityAsset _sprite;

		[JsonIgnore]
		public UnityAsset sprite
		{
			get {
				// A fresh lookup happens only when _IsPropertyDirty reports the cached asset
				// against sprite_id.
				if (_IsPropertyDirty(_sprite, sprite_id)) {
					_sprite = GetDb<GameConfig>().GetUnityAssetById(sprite_id);
				}
				return _sprite;
			}
		}

		public ScalingSprite()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: sprite_id
				case 2: {
					this.sprite_id = _input.ReadString();
					break;
				}
				// field: bounds
				case 3: {
					this.bounds = (Bounds)_input.ReadObject(typeof(Bounds));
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
			if (!string.IsNullOrEmpty(this.sprite_id)) {
				_output.Write(2, this.sprite_id);
			}
			// bounds is a nested object; when null, key 3 is omitted and the field reads back as
			// null.
			if (this.bounds != null) {
				_output.Write(3, this.bounds);
			}
		}
	}
}
