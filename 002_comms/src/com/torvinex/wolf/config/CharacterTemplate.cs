/*
 * Names a character and the two 3D portrait prefab assets it uses, a regular one and a low one, by
 * id. ReadKey and Write carry the three strings under keys 1 to 3 and skip empty ones on output.
 * Each portrait property resolves its id through GameConfig.GetUnityAssetById on first use and
 * caches it until _IsPropertyDirty reports a mismatch.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CharacterTemplate : RakshaItem {

		// Members
		public string id = "";
		public string portrait3DPrefab_id = "";
		public string portrait3DPrefabLow_id = "";

		/// <summary>
		/// Each variant has its own cache, so reading one portrait never triggers a lookup for the
		/// other.
		/// </summary>
		private UnityAsset _portrait3DPrefab;

		[JsonIgnore]
		public UnityAsset portrait3DPrefab
		{
			get {
				if (_IsPropertyDirty(_portrait3DPrefab, portrait3DPrefab_id)) {
					_portrait3DPrefab = GetDb<GameConfig>().GetUnityAssetById(portrait3DPrefab_id);
				}
				return _portrait3DPrefab;
			}
		}

		private UnityAsset _portrait3DPrefabLow;

		[JsonIgnore]
		public UnityAsset portrait3DPrefabLow
		{
			get {
				if (_IsPropertyDirty(_portrait3DPrefabLow, portrait3DPrefabLow_id)) {
					_portrait3DPrefabLow = GetDb<GameConfig>().GetUnityAssetById(portrait3DPrefabLow_id);
				}
				return _portrait3DPrefabLow;
			}
		}

		public CharacterTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: portrait3DPrefab_id
				case 2: {
					this.portrait3DPrefab_id = _input.ReadString();
					break;
				}
				// field: portrait3DPrefabLow_id
				case 3: {
					this.portrait3DPrefabLow_id = _input.ReadString();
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
			// An empty id is not written. With both prefab ids empty only key 1 is sent, and a
			// reader keeps "" for the rest.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.portrait3DPrefab_id)) {
				_output.Write(2, this.portrait3DPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.portrait3DPrefabLow_id)) {
				_output.Write(3, this.portrait3DPrefabLow_id);
			}
		}
	}
}
