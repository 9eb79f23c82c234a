/*
 * Battle boost definition holding an id, name, description, an int rarity, and ids for an ability,
 * an image asset and a UI sprite, carried on protocol keys 1 to 7. Each of the three ids has a
 * JsonIgnore property that fetches the matching AbilityTemplate, UnityAsset or ScalingSprite from
 * GameConfig when read and caches it. The ids are therefore the stored form, and the objects exist
 * only at runtime.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BattleBoost : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public int rarity;
		public string ability_id = "";
		public string image_id = "";
		public string uiImage_id = "";

		private AbilityTemplate _ability;

		[JsonIgnore]
		public AbilityTemplate ability
		{
			get {
				if (_IsPropertyDirty(_ability, ability_id)) {
					_ability = GetDb<GameConfig>().GetAbilityById(ability_id);
				}
				return _ability;
			}
		}

		private UnityAsset _image;

		[JsonIgnore]
		public UnityAsset image
		{
			get {
				if (_IsPropertyDirty(_image, image_id)) {
					_image = GetDb<GameConfig>().GetUnityAssetById(image_id);
				}
				return _image;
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

		public BattleBoost()
		{
		}

		/// <summary>
		/// Keys are matched by number, so each case must keep the same key as the matching Write
		/// call below. Unrecognised keys are skipped and leave fields at their initial values.
		/// </summary>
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
				// field: rarity
				case 4: {
					this.rarity = _input.ReadInt();
					break;
				}
				// field: ability_id
				case 5: {
					this.ability_id = _input.ReadString();
					break;
				}
				// field: image_id
				case 6: {
					this.image_id = _input.ReadString();
					break;
				}
				// field: uiImage_id
				case 7: {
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (!string.IsNullOrEmpty(this.description)) {
				_output.Write(3, this.description);
			}
			// A zero rarity is omitted, which on read looks the same as a rarity never set.
			if (this.rarity != 0) {
				_output.Write(4, this.rarity);
			}
			if (!string.IsNullOrEmpty(this.ability_id)) {
				_output.Write(5, this.ability_id);
			}
			if (!string.IsNullOrEmpty(this.image_id)) {
				_output.Write(6, this.image_id);
			}
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(7, this.uiImage_id);
			}
		}
	}
}
