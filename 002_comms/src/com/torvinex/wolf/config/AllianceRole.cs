/*
 * Alliance role config holding an id, two icon asset ids, a uint limit, a flag-change permission
 * and a list of role ids this role may change. Scalars use keys 1 to 5 and the id list uses key 6.
 * The icon ids and role ids resolve lazily through GameConfig into UnityAsset and AllianceRole
 * objects, so roles refer to other roles only by id in stored data.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceRole : RakshaItem {

		// Members
		public string id = "";
		public string icon_id = "";
		public string largeIcon_id = "";
		public uint maxLimit;
		public bool canChangeFlag;
		public string[] changeRoles_ids = new string[0];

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

		private UnityAsset _largeIcon;

		[JsonIgnore]
		public UnityAsset largeIcon
		{
			get {
				if (_IsPropertyDirty(_largeIcon, largeIcon_id)) {
					_largeIcon = GetDb<GameConfig>().GetUnityAssetById(largeIcon_id);
				}
				return _largeIcon;
			}
		}

		private AllianceRole[] _changeRoles;

		[JsonIgnore]
		public AllianceRole[] changeRoles
		{
			get {
				// The cache is rebuilt only when it is null or its length differs from
				// changeRoles_ids. Each id is mapped in order through GetAllianceRoleConfigById,
				// so result slot i comes from id i; for example, two ids give a two-element array.
				if (_changeRoles == null || _changeRoles.Length != changeRoles_ids.Length) {
					var _db = GetDb<GameConfig>();
					_changeRoles = Array.ConvertAll(changeRoles_ids, _db.GetAllianceRoleConfigById);
				}
				return _changeRoles;
			}
		}

		public AllianceRole()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: icon_id
				case 2: {
					this.icon_id = _input.ReadString();
					break;
				}
				// field: largeIcon_id
				case 3: {
					this.largeIcon_id = _input.ReadString();
					break;
				}
				// field: maxLimit
				case 4: {
					this.maxLimit = _input.ReadUint();
					break;
				}
				// field: canChangeFlag
				case 5: {
					this.canChangeFlag = _input.ReadBool();
					break;
				}
				// field: changeRoles_ids
				case 6: {
					this.changeRoles_ids = _input.ReadStrings();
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
			if (!string.IsNullOrEmpty(this.icon_id)) {
				_output.Write(2, this.icon_id);
			}
			if (!string.IsNullOrEmpty(this.largeIcon_id)) {
				_output.Write(3, this.largeIcon_id);
			}
			if (this.maxLimit != 0) {
				_output.Write(4, this.maxLimit);
			}
			if (this.canChangeFlag) {
				_output.Write(5, this.canChangeFlag);
			}
			// The id list is written unconditionally, unlike the scalars above, which are skipped
			// at zero, false or empty.
			_output.Write(6, this.changeRoles_ids);
		}
	}
}
