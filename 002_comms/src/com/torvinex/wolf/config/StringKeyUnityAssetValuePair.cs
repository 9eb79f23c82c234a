/*
 * Pairs a plain string key with a UnityAsset reference, stored as key 1 and value_id 2. The value
 * property turns value_id into the asset through the GameConfig database on first access and
 * caches it.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class StringKeyUnityAssetValuePair : RakshaItem {

		// Members
		public string key = "";
		/// <summary>
		/// Only the value side is an id to resolve. key is kept and written as an ordinary string.
		/// </summary>
		public string value_id = "";

		private UnityAsset _value;

		[JsonIgnore]
		public UnityAsset value
		{
			// The lookup runs when _IsPropertyDirty reports the cached asset out of step with
			// value_id. Otherwise the earlier result is returned.
			get {
				if (_IsPropertyDirty(_value, value_id)) {
					_value = GetDb<GameConfig>().GetUnityAssetById(value_id);
				}
				return _value;
			}
		}

		public StringKeyUnityAssetValuePair()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: key
				case 1: {
					this.key = _input.ReadString();
					break;
				}
				// field: value_id
				case 2: {
					this.value_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.key)) {
				_output.Write(1, this.key);
			}
			if (!string.IsNullOrEmpty(this.value_id)) {
				_output.Write(2, this.value_id);
			}
		}
	}
}
