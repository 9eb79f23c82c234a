/*
 * Describes one visual effect by node type, effect and pool ids, faction prefabs and specific node
 * names. Only the ids travel in the proto stream; vfxEffect and vfxPool resolve them through the
 * GameConfig database when read and cache the result.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class VFXTemplate : RakshaItem {

		// Members
		public VFXNodeType vfxType;
		public string vfxEffect_id = "";
		public string vfxPool_id = "";
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];
		public string[] specificNodes = new string[0];

		private UnityAsset _vfxEffect;

		/// <summary>
		/// Kept out of JSON, so only vfxEffect_id is saved and the asset is derived from it.
		/// </summary>
		[JsonIgnore]
		public UnityAsset vfxEffect
		{
			get {
				// Look up again only when _IsPropertyDirty reports the cache stale for this id;
				// otherwise the cached asset is returned without a lookup.
				if (_IsPropertyDirty(_vfxEffect, vfxEffect_id)) {
					_vfxEffect = GetDb<GameConfig>().GetUnityAssetById(vfxEffect_id);
				}
				return _vfxEffect;
			}
		}

		private AssetPoolConfig _vfxPool;

		[JsonIgnore]
		public AssetPoolConfig vfxPool
		{
			get {
				// Same lazy, cached lookup as vfxEffect, through GetPoolById.
				if (_IsPropertyDirty(_vfxPool, vfxPool_id)) {
					_vfxPool = GetDb<GameConfig>().GetPoolById(vfxPool_id);
				}
				return _vfxPool;
			}
		}

		public VFXTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: vfxType
				case 1: {
					this.vfxType = (VFXNodeType)_input.ReadInt();
					break;
				}
				// field: vfxEffect_id
				case 2: {
					this.vfxEffect_id = _input.ReadString();
					break;
				}
				// field: vfxPool_id
				case 3: {
					this.vfxPool_id = _input.ReadString();
					break;
				}
				// field: factionPrefab
				case 4: {
					this.factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
					break;
				}
				// field: specificNodes
				case 5: {
					this.specificNodes = _input.ReadStrings();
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
			if (this.vfxType != default(VFXNodeType)) {
				_output.Write(1, (int)this.vfxType);
			}
			// Empty or null ids are skipped, and a reader then keeps the empty-string default.
			if (!string.IsNullOrEmpty(this.vfxEffect_id)) {
				_output.Write(2, this.vfxEffect_id);
			}
			if (!string.IsNullOrEmpty(this.vfxPool_id)) {
				_output.Write(3, this.vfxPool_id);
			}
			// Arrays go to Write with no emptiness check, unlike the scalar fields above.
			_output.Write(4, this.factionPrefab);
			_output.Write(5, this.specificNodes);
		}
	}
}
