/*
 * Groups the effect assets a building uses for damage, damaged states, destruction and death. Each
 * one is stored as a string id and resolved through a cached getter. Five ids map to Unity assets
 * through GetUnityAssetById. onDamagePool_id maps to an asset pool through GetPoolById. ReadKey
 * and Write use keys 1 to 6 in field order.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BuildingFxGroup : RakshaItem {

		// Members
		public string onDamage_id = "";
		public string onDamagePool_id = "";
		public string destroyed_id = "";
		public string damagedLow_id = "";
		public string damagedHigh_id = "";
		public string onDeath_id = "";

		/// <summary>
		/// Each private field below caches its property's lookup. The getter passes the cache and
		/// its id to _IsPropertyDirty and queries GameConfig only when that returns true, so
		/// repeated reads return the stored object.
		/// </summary>
		private UnityAsset _onDamage;

		[JsonIgnore]
		public UnityAsset onDamage
		{
			get {
				if (_IsPropertyDirty(_onDamage, onDamage_id)) {
					_onDamage = GetDb<GameConfig>().GetUnityAssetById(onDamage_id);
				}
				return _onDamage;
			}
		}

		/// <summary>
		/// The only pool cache here: it is resolved with GetPoolById rather than GetUnityAssetById,
		/// so its id is looked up among pools.
		/// </summary>
		private AssetPoolConfig _onDamagePool;

		[JsonIgnore]
		public AssetPoolConfig onDamagePool
		{
			get {
				if (_IsPropertyDirty(_onDamagePool, onDamagePool_id)) {
					_onDamagePool = GetDb<GameConfig>().GetPoolById(onDamagePool_id);
				}
				return _onDamagePool;
			}
		}

		private UnityAsset _destroyed;

		[JsonIgnore]
		public UnityAsset destroyed
		{
			get {
				if (_IsPropertyDirty(_destroyed, destroyed_id)) {
					_destroyed = GetDb<GameConfig>().GetUnityAssetById(destroyed_id);
				}
				return _destroyed;
			}
		}

		private UnityAsset _damagedLow;

		[JsonIgnore]
		public UnityAsset damagedLow
		{
			get {
				if (_IsPropertyDirty(_damagedLow, damagedLow_id)) {
					_damagedLow = GetDb<GameConfig>().GetUnityAssetById(damagedLow_id);
				}
				return _damagedLow;
			}
		}

		private UnityAsset _damagedHigh;

		[JsonIgnore]
		public UnityAsset damagedHigh
		{
			get {
				if (_IsPropertyDirty(_damagedHigh, damagedHigh_id)) {
					_damagedHigh = GetDb<GameConfig>().GetUnityAssetById(damagedHigh_id);
				}
				return _damagedHigh;
			}
		}

		private UnityAsset _onDeath;

		[JsonIgnore]
		public UnityAsset onDeath
		{
			get {
				if (_IsPropertyDirty(_onDeath, onDeath_id)) {
					_onDeath = GetDb<GameConfig>().GetUnityAssetById(onDeath_id);
				}
				return _onDeath;
			}
		}

		public BuildingFxGroup()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: onDamage_id
				case 1: {
					this.onDamage_id = _input.ReadString();
					break;
				}
				// field: onDamagePool_id
				case 2: {
					this.onDamagePool_id = _input.ReadString();
					break;
				}
				// field: destroyed_id
				case 3: {
					this.destroyed_id = _input.ReadString();
					break;
				}
				// field: damagedLow_id
				case 4: {
					this.damagedLow_id = _input.ReadString();
					break;
				}
				// field: damagedHigh_id
				case 5: {
					this.damagedHigh_id = _input.ReadString();
					break;
				}
				// field: onDeath_id
				case 6: {
					this.onDeath_id = _input.ReadString();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Each id is written only when non-empty. An empty id leaves its key out, and a reader
		/// then keeps the field's initializer.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.onDamage_id)) {
				_output.Write(1, this.onDamage_id);
			}
			if (!string.IsNullOrEmpty(this.onDamagePool_id)) {
				_output.Write(2, this.onDamagePool_id);
			}
			if (!string.IsNullOrEmpty(this.destroyed_id)) {
				_output.Write(3, this.destroyed_id);
			}
			if (!string.IsNullOrEmpty(this.damagedLow_id)) {
				_output.Write(4, this.damagedLow_id);
			}
			if (!string.IsNullOrEmpty(this.damagedHigh_id)) {
				_output.Write(5, this.damagedHigh_id);
			}
			if (!string.IsNullOrEmpty(this.onDeath_id)) {
				_output.Write(6, this.onDeath_id);
			}
		}
	}
}
