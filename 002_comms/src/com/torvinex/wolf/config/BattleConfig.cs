/*
 * Battle-wide settings held in one record: a version string, battle cost, starting mana, ids of
 * deploy radius, gold storing and combiner VFX assets, combiner shake values, two float range
 * arrays, four overlay id lists, a fallback defensive ability id, two gunner stuck thresholds and
 * a replay requirement. ReadKey maps protocol keys 1 to 21 onto these fields and Write emits the
 * same keys in the same order. Every *_id or *_ids field is the stored form; matching JsonIgnore
 * properties resolve them from GameConfig on first read and cache the result, so JSON output
 * carries ids, not objects.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BattleConfig : RakshaItem {

		// Members
		public string battleConfigVersion = "";
		/// <summary>
		/// battleCost is a nested Resource on key 2, and stays null until read.
		/// </summary>
		public Resource battleCost;
		public int startingMana;
		public string deploySpellRadius_id = "";
		public string deployTargetRadius_id = "";
		public string deployTroopRadius_id = "";
		public string goldStoringEffect_id = "";
		public string combinerUnitInVFX_id = "";
		public string combinerUnitOutVFX_id = "";
		public float combinerShakeIntensity;
		public float combinerShakeDuration;
		/// <summary>
		/// collidableRadiusRanges and its Canvas twin are plain float arrays read whole by
		/// ReadFloats; they hold no ids and need no lookup.
		/// </summary>
		public float[] collidableRadiusRanges = new float[0];
		public float[] collidableRadiusRangesCanvas = new float[0];
		/// <summary>
		/// Each of the four overlay id lists backs a UnityAsset array property of the same name
		/// without the _ids suffix.
		/// </summary>
		public string[] targetedOverlays_ids = new string[0];
		public string[] targetableOverlays_ids = new string[0];
		public string[] troopTargetedOverlays_ids = new string[0];
		public string[] troopTargetableOverlays_ids = new string[0];
		public string fallbackDefensiveTroopAbility_id = "";
		public float gunnerTechniquieStuckMaxDistance;
		public float gunnerTechniquieStuckTimeout;
		public RequirementTemplate attackedReplayRequirement;

		private UnityAsset _deploySpellRadius;

		[JsonIgnore]
		public UnityAsset deploySpellRadius
		{
			get {
				// Single-asset properties like this one re-query GetUnityAssetById only when
				// _IsPropertyDirty flags the cache against deploySpellRadius_id. The five that
				// follow work the same way, each with its own id.
				if (_IsPropertyDirty(_deploySpellRadius, deploySpellRadius_id)) {
					_deploySpellRadius = GetDb<GameConfig>().GetUnityAssetById(deploySpellRadius_id);
				}
				return _deploySpellRadius;
			}
		}

		private UnityAsset _deployTargetRadius;

		[JsonIgnore]
		public UnityAsset deployTargetRadius
		{
			get {
				if (_IsPropertyDirty(_deployTargetRadius, deployTargetRadius_id)) {
					_deployTargetRadius = GetDb<GameConfig>().GetUnityAssetById(deployTargetRadius_id);
				}
				return _deployTargetRadius;
			}
		}

		private UnityAsset _deployTroopRadius;

		[JsonIgnore]
		public UnityAsset deployTroopRadius
		{
			get {
				if (_IsPropertyDirty(_deployTroopRadius, deployTroopRadius_id)) {
					_deployTroopRadius = GetDb<GameConfig>().GetUnityAssetById(deployTroopRadius_id);
				}
				return _deployTroopRadius;
			}
		}

		private UnityAsset _goldStoringEffect;

		[JsonIgnore]
		public UnityAsset goldStoringEffect
		{
			get {
				if (_IsPropertyDirty(_goldStoringEffect, goldStoringEffect_id)) {
					_goldStoringEffect = GetDb<GameConfig>().GetUnityAssetById(goldStoringEffect_id);
				}
				return _goldStoringEffect;
			}
		}

		private UnityAsset _combinerUnitInVFX;

		[JsonIgnore]
		public UnityAsset combinerUnitInVFX
		{
			get {
				if (_IsPropertyDirty(_combinerUnitInVFX, combinerUnitInVFX_id)) {
					_combinerUnitInVFX = GetDb<GameConfig>().GetUnityAssetById(combinerUnitInVFX_id);
				}
				return _combinerUnitInVFX;
			}
		}

		private UnityAsset _combinerUnitOutVFX;

		[JsonIgnore]
		public UnityAsset combinerUnitOutVFX
		{
			get {
				if (_IsPropertyDirty(_combinerUnitOutVFX, combinerUnitOutVFX_id)) {
					_combinerUnitOutVFX = GetDb<GameConfig>().GetUnityAssetById(combinerUnitOutVFX_id);
				}
				return _combinerUnitOutVFX;
			}
		}

		private UnityAsset[] _targetedOverlays;

		[JsonIgnore]
		public UnityAsset[] targetedOverlays
		{
			get {
				// Array properties use a different cache test: they rebuild when the cache is null
				// or its length differs from the id array, then map each id in order through
				// GetUnityAssetById. For example, three ids give a three-element array whose slot
				// i comes from id i.
				if (_targetedOverlays == null || _targetedOverlays.Length != targetedOverlays_ids.Length) {
					var _db = GetDb<GameConfig>();
					_targetedOverlays = Array.ConvertAll(targetedOverlays_ids, _db.GetUnityAssetById);
				}
				return _targetedOverlays;
			}
		}

		private UnityAsset[] _targetableOverlays;

		[JsonIgnore]
		public UnityAsset[] targetableOverlays
		{
			get {
				if (_targetableOverlays == null || _targetableOverlays.Length != targetableOverlays_ids.Length) {
					var _db = GetDb<GameConfig>();
					_targetableOverlays = Array.ConvertAll(targetableOverlays_ids, _db.GetUnityAssetById);
				}
				return _targetableOverlays;
			}
		}

		private UnityAsset[] _troopTargetedOverlays;

		[JsonIgnore]
		public UnityAsset[] troopTargetedOverlays
		{
			get {
				if (_troopTargetedOverlays == null || _troopTargetedOverlays.Length != troopTargetedOverlays_ids.Length) {
					var _db = GetDb<GameConfig>();
					_troopTargetedOverlays = Array.ConvertAll(troopTargetedOverlays_ids, _db.GetUnityAssetById);
				}
				return _troopTargetedOverlays;
			}
		}

		private UnityAsset[] _troopTargetableOverlays;

		[JsonIgnore]
		public UnityAsset[] troopTargetableOverlays
		{
			get {
				if (_troopTargetableOverlays == null || _troopTargetableOverlays.Length != troopTargetableOverlays_ids.Length) {
					var _db = GetDb<GameConfig>();
					_troopTargetableOverlays = Array.ConvertAll(troopTargetableOverlays_ids, _db.GetUnityAssetById);
				}
				return _troopTargetableOverlays;
			}
		}

		private AbilityTemplate _fallbackDefensiveTroopAbility;

		[JsonIgnore]
		public AbilityTemplate fallbackDefensiveTroopAbility
		{
			get {
				if (_IsPropertyDirty(_fallbackDefensiveTroopAbility, fallbackDefensiveTroopAbility_id)) {
					// This id resolves through GetAbilityById rather than the asset lookup used
					// above, yielding an AbilityTemplate.
					_fallbackDefensiveTroopAbility = GetDb<GameConfig>().GetAbilityById(fallbackDefensiveTroopAbility_id);
				}
				return _fallbackDefensiveTroopAbility;
			}
		}

		public BattleConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleConfigVersion
				case 1: {
					this.battleConfigVersion = _input.ReadString();
					break;
				}
				// field: battleCost
				case 2: {
					this.battleCost = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: startingMana
				case 3: {
					this.startingMana = _input.ReadInt();
					break;
				}
				// field: deploySpellRadius_id
				case 4: {
					this.deploySpellRadius_id = _input.ReadString();
					break;
				}
				// field: deployTargetRadius_id
				case 5: {
					this.deployTargetRadius_id = _input.ReadString();
					break;
				}
				// field: deployTroopRadius_id
				case 6: {
					this.deployTroopRadius_id = _input.ReadString();
					break;
				}
				// field: goldStoringEffect_id
				case 7: {
					this.goldStoringEffect_id = _input.ReadString();
					break;
				}
				// field: combinerUnitInVFX_id
				case 8: {
					this.combinerUnitInVFX_id = _input.ReadString();
					break;
				}
				// field: combinerUnitOutVFX_id
				case 9: {
					this.combinerUnitOutVFX_id = _input.ReadString();
					break;
				}
				// field: combinerShakeIntensity
				case 10: {
					// Shake intensity and duration come from ReadFloat. Since Write never sends
					// zero, a zero here after a round trip means the key was absent.
					this.combinerShakeIntensity = _input.ReadFloat();
					break;
				}
				// field: combinerShakeDuration
				case 11: {
					this.combinerShakeDuration = _input.ReadFloat();
					break;
				}
				// field: collidableRadiusRanges
				case 12: {
					// ReadFloats yields a fresh array that replaces the field, so if key 12
					// appears twice only the last list is kept.
					this.collidableRadiusRanges = _input.ReadFloats();
					break;
				}
				// field: collidableRadiusRangesCanvas
				case 13: {
					this.collidableRadiusRangesCanvas = _input.ReadFloats();
					break;
				}
				// field: targetedOverlays_ids
				case 14: {
					this.targetedOverlays_ids = _input.ReadStrings();
					break;
				}
				// field: targetableOverlays_ids
				case 15: {
					this.targetableOverlays_ids = _input.ReadStrings();
					break;
				}
				// field: troopTargetedOverlays_ids
				case 16: {
					this.troopTargetedOverlays_ids = _input.ReadStrings();
					break;
				}
				// field: troopTargetableOverlays_ids
				case 17: {
					this.troopTargetableOverlays_ids = _input.ReadStrings();
					break;
				}
				// field: fallbackDefensiveTroopAbility_id
				case 18: {
					this.fallbackDefensiveTroopAbility_id = _input.ReadString();
					break;
				}
				// field: gunnerTechniquieStuckMaxDistance
				case 19: {
					// The two gunner stuck thresholds are floats on keys 19 and 20, read and
					// written like the shake values.
					this.gunnerTechniquieStuckMaxDistance = _input.ReadFloat();
					break;
				}
				// field: gunnerTechniquieStuckTimeout
				case 20: {
					this.gunnerTechniquieStuckTimeout = _input.ReadFloat();
					break;
				}
				// field: attackedReplayRequirement
				case 21: {
					// Unlike battleCost, which uses ReadObject with a fixed type, the requirement
					// goes through the static RequirementTemplate.ReadAndCreate. This is the same
					// factory pattern BaseReward and BaseAction use with Create<T>.
					this.attackedReplayRequirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				// Unmatched keys leave the field defaults: empty strings, zeros and empty arrays
				// from the initializers, and null for battleCost and attackedReplayRequirement.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Scalars, strings and objects are written only when non-default, so for a freshly
			// constructed BattleConfig only the six array calls for keys 12 to 17 are made.
			if (!string.IsNullOrEmpty(this.battleConfigVersion)) {
				_output.Write(1, this.battleConfigVersion);
			}
			if (this.battleCost != null) {
				_output.Write(2, this.battleCost);
			}
			if (this.startingMana != 0) {
				_output.Write(3, this.startingMana);
			}
			if (!string.IsNullOrEmpty(this.deploySpellRadius_id)) {
				_output.Write(4, this.deploySpellRadius_id);
			}
			if (!string.IsNullOrEmpty(this.deployTargetRadius_id)) {
				_output.Write(5, this.deployTargetRadius_id);
			}
			if (!string.IsNullOrEmpty(this.deployTroopRadius_id)) {
				_output.Write(6, this.deployTroopRadius_id);
			}
			if (!string.IsNullOrEmpty(this.goldStoringEffect_id)) {
				_output.Write(7, this.goldStoringEffect_id);
			}
			if (!string.IsNullOrEmpty(this.combinerUnitInVFX_id)) {
				_output.Write(8, this.combinerUnitInVFX_id);
			}
			if (!string.IsNullOrEmpty(this.combinerUnitOutVFX_id)) {
				_output.Write(9, this.combinerUnitOutVFX_id);
			}
			// Float fields are compared exactly against 0, so any nonzero value, however small, is
			// written.
			if (this.combinerShakeIntensity != 0) {
				_output.Write(10, this.combinerShakeIntensity);
			}
			if (this.combinerShakeDuration != 0) {
				_output.Write(11, this.combinerShakeDuration);
			}
			// Arrays are passed to Write with no length or null check, unlike the fields above.
			_output.Write(12, this.collidableRadiusRanges);
			_output.Write(13, this.collidableRadiusRangesCanvas);
			_output.Write(14, this.targetedOverlays_ids);
			_output.Write(15, this.targetableOverlays_ids);
			_output.Write(16, this.troopTargetedOverlays_ids);
			_output.Write(17, this.troopTargetableOverlays_ids);
			if (!string.IsNullOrEmpty(this.fallbackDefensiveTroopAbility_id)) {
				_output.Write(18, this.fallbackDefensiveTroopAbility_id);
			}
			if (this.gunnerTechniquieStuckMaxDistance != 0) {
				_output.Write(19, this.gunnerTechniquieStuckMaxDistance);
			}
			if (this.gunnerTechniquieStuckTimeout != 0) {
				_output.Write(20, this.gunnerTechniquieStuckTimeout);
			}
			// The replay requirement is written as a nested object on key 21 only when set.
			if (this.attackedReplayRequirement != null) {
				_output.Write(21, this.attackedReplayRequirement);
			}
		}
	}
}
