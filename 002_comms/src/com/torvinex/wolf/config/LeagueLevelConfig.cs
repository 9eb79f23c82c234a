/*
 * Settings for one league level: an id, a display name, an icon asset id and a battle cost stored
 * as a nested Resource, under keys 1 to 4. The icon property resolves icon_id through the
 * GameConfig Unity asset lookup and caches it. It asks the database again only when
 * _IsPropertyDirty reports the cache stale for the current id. JsonIgnore keeps the resolved icon
 * out of JSON output.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class LeagueLevelConfig : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string icon_id = "";
		public Resource battleCost;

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

		public LeagueLevelConfig()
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
				// field: icon_id
				case 3: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: battleCost
				case 4: {
					this.battleCost = (Resource)_input.ReadObject(typeof(Resource));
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
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(3, this.icon_id);
			}
			// A null battleCost is not written and reads back as null.
			if (this.battleCost != null) {
				_output.Write(4, this.battleCost);
			}
		}
	}
}
