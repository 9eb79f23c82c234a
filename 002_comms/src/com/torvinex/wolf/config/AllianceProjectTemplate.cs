/*
 * Alliance project template holding an id, display name and description, a level, ids for a
 * building upgrade path and a UI sprite, and a required Resource. ReadKey fills these from
 * protocol keys 1 to 7 and Write emits the same keys. Empty strings, a zero level and a null
 * resourceRequired are omitted, so an absent key and a default value read back identically. The
 * two *_id strings are the stored form; upgradePath and uiImage are JsonIgnore views resolved from
 * GameConfig on first use and cached.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceProjectTemplate : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string description = "";
		public int level;
		public string upgradePath_id = "";
		public string uiImage_id = "";
		public Resource resourceRequired;

		private BuildingUpgradePath _upgradePath;

		[JsonIgnore]
		public BuildingUpgradePath upgradePath
		{
			get {
				if (_IsPropertyDirty(_upgradePath, upgradePath_id)) {
					_upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id);
				}
				return _upgradePath;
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

		public AllianceProjectTemplate()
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
				// field: level
				case 4: {
					this.level = _input.ReadInt();
					break;
				}
				// field: upgradePath_id
				case 5: {
					this.upgradePath_id = _input.ReadString();
					break;
				}
				// field: uiImage_id
				case 6: {
					this.uiImage_id = _input.ReadString();
					break;
				}
				// field: resourceRequired
				case 7: {
					// The nested Resource is read as a whole object of that type and cast. A
					// missing key 7 leaves the field null, which Write then skips.
					this.resourceRequired = (Resource)_input.ReadObject(typeof(Resource));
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
			if (this.level != 0) {
				_output.Write(4, this.level);
			}
			if (!string.IsNullOrEmpty(this.upgradePath_id)) {
				_output.Write(5, this.upgradePath_id);
			}
			if (!string.IsNullOrEmpty(this.uiImage_id)) {
				_output.Write(6, this.uiImage_id);
			}
			if (this.resourceRequired != null) {
				_output.Write(7, this.resourceRequired);
			}
		}
	}
}
