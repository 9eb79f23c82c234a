/*
 * Holds a projectile's configuration and reads and writes it in a keyed binary form that extends
 * EntityTemplate's. Keys 16 to 36 belong to this class, and any other key goes to the base reader.
 * The *_id strings are what is stored. The matching JSON-ignored properties resolve those ids
 * through the GameConfig database and re-resolve whenever _IsPropertyDirty reports the cache as
 * stale against the id. Write emits the base fields first, then only values that differ from their
 * default, except the two faction prefab arrays.
 */
using System;
using raksha;
using JsonFx.Json;
using com.torvinex.wolf.config;

public class ProjectileTemplate : EntityTemplate {

	// Members
	public ProjectileType projectileType;
	public FlightPath flightPath;
	/// <summary>
	/// Ids start as the empty string, and Write skips empty ids, so an unset id reads back as
	/// empty.
	/// </summary>
	public string spawnVfx_id = "";
	public string hitVfx_id = "";
	public string missVfx_id = "";
	public string vfxPool_id = "";
	/// <summary>
	/// These start as empty arrays instead of null and are written on every Write, whatever they
	/// hold.
	/// </summary>
	public FactionPrefab[] spawnVFXFactionPrefab = new FactionPrefab[0];
	public FactionPrefab[] hitVFXFactionPrefab = new FactionPrefab[0];
	public DamageInfo payloadDamage;
	public bool isLandmine;
	public float landmineExplodeTime;
	public float missChance;
	public FloatRange missRadius;
	public float targetOffset;
	public float targetOffsetDegrees;
	public float targetOffsetLinear;
	public bool fixedDegree;
	public bool fixedLinear;
	public float focusHeight;
	public float focusHeightDistance;
	public float speed;

	/// <summary>
	/// Cached asset for spawnVfx, filled from spawnVfx_id when the property is read.
	/// </summary>
	private UnityAsset _spawnVfx;

	/// <summary>
	/// JsonIgnore keeps the resolved asset out of JSON, so only the id is stored.
	/// </summary>
	[JsonIgnore]
	public UnityAsset spawnVfx
	{
		get {
			if (_IsPropertyDirty(_spawnVfx, spawnVfx_id)) {
				_spawnVfx = GetDb<GameConfig>().GetUnityAssetById(spawnVfx_id);
			}
			return _spawnVfx;
		}
	}

	private UnityAsset _hitVfx;

	[JsonIgnore]
	public UnityAsset hitVfx
	{
		get {
			if (_IsPropertyDirty(_hitVfx, hitVfx_id)) {
				_hitVfx = GetDb<GameConfig>().GetUnityAssetById(hitVfx_id);
			}
			return _hitVfx;
		}
	}

	private UnityAsset _missVfx;

	[JsonIgnore]
	public UnityAsset missVfx
	{
		get {
			if (_IsPropertyDirty(_missVfx, missVfx_id)) {
				_missVfx = GetDb<GameConfig>().GetUnityAssetById(missVfx_id);
			}
			return _missVfx;
		}
	}

	private AssetPoolConfig _vfxPool;

	[JsonIgnore]
	public AssetPoolConfig vfxPool
	{
		get {
			// Looked up with GetPoolById, not as a UnityAsset like the other three.
			if (_IsPropertyDirty(_vfxPool, vfxPool_id)) {
				_vfxPool = GetDb<GameConfig>().GetPoolById(vfxPool_id);
			}
			return _vfxPool;
		}
	}

	public ProjectileTemplate()
	{
	}

	/// <summary>
	/// Returns the stored speed as is; with no speed in the data it stays at the default 0.
	/// </summary>
	public override float GetSpeed()
	{
		return speed;
	}

	protected override void ReadKey(int _key, ProtoInput _input) {
		// Each case reads the same value type that Write writes for that key, so a key's number
		// and type must match on both sides.
		switch (_key) {
			// field: projectileType
			case 16: {
				// Stored as an int and cast back, so enum members must keep their numeric values
				// for stored data to read the same.
				this.projectileType = (ProjectileType)_input.ReadInt();
				break;
			}
			// field: flightPath
			case 17: {
				// The flight path is built through FlightPath.ReadAndCreate instead of ReadObject.
				this.flightPath = FlightPath.ReadAndCreate(_input);
				break;
			}
			// field: spawnVfx_id
			case 18: {
				this.spawnVfx_id = _input.ReadString();
				break;
			}
			// field: hitVfx_id
			case 19: {
				this.hitVfx_id = _input.ReadString();
				break;
			}
			// field: missVfx_id
			case 20: {
				this.missVfx_id = _input.ReadString();
				break;
			}
			// field: vfxPool_id
			case 21: {
				this.vfxPool_id = _input.ReadString();
				break;
			}
			// field: spawnVFXFactionPrefab
			case 22: {
				this.spawnVFXFactionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
				break;
			}
			// field: hitVFXFactionPrefab
			case 23: {
				this.hitVFXFactionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
				break;
			}
			// field: payloadDamage
			case 24: {
				this.payloadDamage = (DamageInfo)_input.ReadObject(typeof(DamageInfo));
				break;
			}
			// field: isLandmine
			case 25: {
				this.isLandmine = _input.ReadBool();
				break;
			}
			// field: landmineExplodeTime
			case 26: {
				this.landmineExplodeTime = _input.ReadFloat();
				break;
			}
			// field: missChance
			case 27: {
				this.missChance = _input.ReadFloat();
				break;
			}
			// field: missRadius
			case 28: {
				this.missRadius = (FloatRange)_input.ReadObject(typeof(FloatRange));
				break;
			}
			// field: targetOffset
			case 29: {
				this.targetOffset = _input.ReadFloat();
				break;
			}
			// field: targetOffsetDegrees
			case 30: {
				this.targetOffsetDegrees = _input.ReadFloat();
				break;
			}
			// field: targetOffsetLinear
			case 31: {
				this.targetOffsetLinear = _input.ReadFloat();
				break;
			}
			// field: fixedDegree
			case 32: {
				this.fixedDegree = _input.ReadBool();
				break;
			}
			// field: fixedLinear
			case 33: {
				this.fixedLinear = _input.ReadBool();
				break;
			}
			// field: focusHeight
			case 34: {
				this.focusHeight = _input.ReadFloat();
				break;
			}
			// field: focusHeightDistance
			case 35: {
				this.focusHeightDistance = _input.ReadFloat();
				break;
			}
			// field: speed
			case 36: {
				this.speed = _input.ReadFloat();
				break;
			}
			default: {
				// Any other key, including the base template's own, goes to EntityTemplate.
				base.ReadKey(_key, _input);
				break;
			}
		} // switch
	}

	public override void Write(ProtoOutput _output)
	{
		// Base fields come first, then this class's keys in ascending order.
		base.Write(_output);
		// Fields at their default are skipped, and on read they keep their initializers; e.g. a
		// speed of 0 is not written and reads back as 0.
		if (this.projectileType != default(ProjectileType)) {
			_output.Write(16, (int)this.projectileType);
		}
		if (this.flightPath != null) {
			_output.Write(17, this.flightPath);
		}
		if (!string.IsNullOrEmpty(this.spawnVfx_id)) {
			_output.Write(18, this.spawnVfx_id);
		}
		if (!string.IsNullOrEmpty(this.hitVfx_id)) {
			_output.Write(19, this.hitVfx_id);
		}
		if (!string.IsNullOrEmpty(this.missVfx_id)) {
			_output.Write(20, this.missVfx_id);
		}
		if (!string.IsNullOrEmpty(this.vfxPool_id)) {
			_output.Write(21, this.vfxPool_id);
		}
		// Written with no null or empty check.
		_output.Write(22, this.spawnVFXFactionPrefab);
		_output.Write(23, this.hitVFXFactionPrefab);
		if (this.payloadDamage != null) {
			_output.Write(24, this.payloadDamage);
		}
		if (this.isLandmine) {
			_output.Write(25, this.isLandmine);
		}
		// Floats are compared exactly with 0, so any non-zero value, however small, is written.
		if (this.landmineExplodeTime != 0) {
			_output.Write(26, this.landmineExplodeTime);
		}
		if (this.missChance != 0) {
			_output.Write(27, this.missChance);
		}
		if (this.missRadius != null) {
			_output.Write(28, this.missRadius);
		}
		if (this.targetOffset != 0) {
			_output.Write(29, this.targetOffset);
		}
		if (this.targetOffsetDegrees != 0) {
			_output.Write(30, this.targetOffsetDegrees);
		}
		if (this.targetOffsetLinear != 0) {
			_output.Write(31, this.targetOffsetLinear);
		}
		if (this.fixedDegree) {
			_output.Write(32, this.fixedDegree);
		}
		if (this.fixedLinear) {
			_output.Write(33, this.fixedLinear);
		}
		if (this.focusHeight != 0) {
			_output.Write(34, this.focusHeight);
		}
		if (this.focusHeightDistance != 0) {
			_output.Write(35, this.focusHeightDistance);
		}
		if (this.speed != 0) {
			_output.Write(36, this.speed);
		}
	}
}
