/*
 * Describes a troop class: display text, an icon, knockback avoidance settings and free-form
 * string extensions. Fields are read from keys 1–7 and written back without empty strings, false
 * or zero. The icon asset is looked up from GameConfig by icon_id when first needed.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopClass : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		public string icon_id = "";
		public string rangeDescription = "";
		public bool canAvoidKnockback;
		public float avoidKnockbackCooldown;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		private UnityAsset _icon;

		[JsonIgnore]
		public UnityAsset icon
		{
			get {
				// The lookup runs only when _IsPropertyDirty returns true for the cached asset and
				// icon_id. Otherwise the cached asset is returned.
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}

		public TroopClass()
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
				// field: rangeDescription
				case 4: {
					this.rangeDescription = _input.ReadString();
					break;
				}
				// field: canAvoidKnockback
				case 5: {
					this.canAvoidKnockback = _input.ReadBool();
					break;
				}
				// field: avoidKnockbackCooldown
				case 6: {
					this.avoidKnockbackCooldown = _input.ReadFloat();
					break;
				}
				// field: extensions
				case 7: {
					this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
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
			if (!string.IsNullOrEmpty(this.rangeDescription)) {
				_output.Write(4, this.rangeDescription);
			}
			// A false flag is not written, and a missing key 5 reads back as false.
			if (this.canAvoidKnockback) {
				_output.Write(5, this.canAvoidKnockback);
			}
			if (this.avoidKnockbackCooldown != 0) {
				_output.Write(6, this.avoidKnockbackCooldown);
			}
			// extensions is written even when empty, unlike the scalar fields above.
			_output.Write(7, this.extensions);
		}
	}
}
