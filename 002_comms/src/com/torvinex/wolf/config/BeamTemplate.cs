/*
 * Describes a beam by string ids and turns those ids, on demand, into a Unity asset and an asset
 * pool from the GameConfig database.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BeamTemplate : RakshaItem {

		// Members
		public string beamAsset_id = "";
		public string pool_id = "";
		public float persistTime;

		/// <summary>
		/// Cache behind beamAsset. The getter refills it from GetUnityAssetById only when
		/// _IsPropertyDirty returns true for this cache and beamAsset_id.
		/// </summary>
		private UnityAsset _beamAsset;

		/// <summary>
		/// JsonIgnore keeps the resolved object out of JSON, so JSON carries only the string ids.
		/// </summary>
		[JsonIgnore]
		public UnityAsset beamAsset
		{
			get {
				if (_IsPropertyDirty(_beamAsset, beamAsset_id)) {
					_beamAsset = GetDb<GameConfig>().GetUnityAssetById(beamAsset_id);
				}
				return _beamAsset;
			}
		}

		/// <summary>
		/// Cache behind pool, filled the same way from pool_id through GetPoolById.
		/// </summary>
		private AssetPoolConfig _pool;

		[JsonIgnore]
		public AssetPoolConfig pool
		{
			get {
				if (_IsPropertyDirty(_pool, pool_id)) {
					_pool = GetDb<GameConfig>().GetPoolById(pool_id);
				}
				return _pool;
			}
		}

		public BeamTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: beamAsset_id
				case 1: {
					this.beamAsset_id = _input.ReadString();
					break;
				}
				// field: pool_id
				case 2: {
					this.pool_id = _input.ReadString();
					break;
				}
				// field: persistTime
				case 3: {
					this.persistTime = _input.ReadFloat();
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
			if (!string.IsNullOrEmpty(this.beamAsset_id)) {
				_output.Write(1, this.beamAsset_id);
			}
			if (!string.IsNullOrEmpty(this.pool_id)) {
				_output.Write(2, this.pool_id);
			}
			// A persistTime of 0 is not written, and reading without key 3 leaves it at 0.
			if (this.persistTime != 0) {
				_output.Write(3, this.persistTime);
			}
		}
	}
}
