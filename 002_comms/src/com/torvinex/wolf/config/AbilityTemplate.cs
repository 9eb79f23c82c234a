/*
 * Describes one ability for the game config: its reach, what it may target, its timing, damage,
 * spawns and visuals. Plain values and id strings come from the stream in ReadKey and go back out
 * in Write under keys 2 to 45, with base.Write running first. References to other config records
 * are kept only as ids. Getters marked JsonIgnore resolve them through GetDb<GameConfig>() on
 * first read and cache the result on the instance. Write skips zero, false, empty and null scalars
 * but always writes string and float arrays, and enum lists are sent as one key per element.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Key 1 has no case in ReadKey here, so if it arrives this method skips it.
	/// </summary>
	public class AbilityTemplate : DerivedRakshaItem {

		// Members
		public string id = "";
		/// <summary>
		/// Enum lists travel as one int per element, in array order.
		/// </summary>
		public AbilityTag[] tags = new AbilityTag[0];
		public FloatRange range;
		public FloatRange areaRange;
		public float outerMaxRange;
		public AbilityTargets[] targets = new AbilityTargets[0];
		public string[] targetableFlags = new string[0];
		public string[] nonTargetableFlags = new string[0];
		public string[] preferences = new string[0];
		public uint maxTargets;
		public float chance;
		public float chanceToChoose;
		public string resistibleType = "";
		public float cooldown;
		public float castTime;
		/// <summary>
		/// castTimes and postCastTimes are written whole every time, even when empty, while
		/// castTime and postCastTime are written only when non-zero.
		/// </summary>
		public float[] castTimes = new float[0];
		public float postCastTime;
		public float[] postCastTimes = new float[0];
		public bool animatesOncePerSequence;
		public float takeTurnsTimer;
		public bool reevaluateTarget;
		public PostCastRetargetStrategy postCastRetarget;
		public bool requiresLineOfSight;
		public float damagedTargetBias;
		public DamageInfo damage;
		public float shakeMultiplier;
		/// <summary>
		/// Fields ending in _id or _ids are the stored form. Each has a matching getter below that
		/// turns it into config objects.
		/// </summary>
		public string[] effects_ids = new string[0];
		public string[] childAbilities_ids = new string[0];
		public string[] spawnTroops_ids = new string[0];
		public string spawnBuilding_id = "";
		public string spawnCombiner_id = "";
		public string[] spawnProjectiles_ids = new string[0];
		public string[] spawnedTroopEffects_ids = new string[0];
		public bool spawnSpecial;
		public float spawnDistance;
		public float spawnLateralDistance;
		public float projectileHeight;
		public VFXNodeType vfxNode;
		public string targetDeathAnimationParameter = "";
		public string castOverlay_id = "";
		public string castOverlayPool_id = "";
		public string spawnTechniqueVFX_id = "";
		public BeamTemplate beamTemplate;
		public FeedbackGroup feedbackGroup;

		private EffectTemplate[] _effects;

		[JsonIgnore]
		public EffectTemplate[] effects
		{
			get {
				// The array cache is rebuilt when it is null or its length no longer matches
				// effects_ids. An id list edited in place, or replaced by one of equal length,
				// keeps the earlier templates until the count changes. With three ids, the first
				// read calls GetEffectTemplateById three times and later reads call it no times.
				if (_effects == null || _effects.Length != effects_ids.Length) {
					var _db = GetDb<GameConfig>();
					_effects = Array.ConvertAll(effects_ids, _db.GetEffectTemplateById);
				}
				return _effects;
			}
		}

		private AbilityTemplate[] _childAbilities;

		[JsonIgnore]
		public AbilityTemplate[] childAbilities
		{
			get {
				// childAbilities resolves to further AbilityTemplate records, but only one level
				// per read. Each child's own children stay as ids until that child's getter is
				// used.
				if (_childAbilities == null || _childAbilities.Length != childAbilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					_childAbilities = Array.ConvertAll(childAbilities_ids, _db.GetAbilityById);
				}
				return _childAbilities;
			}
		}

		private TroopTemplate[] _spawnTroops;

		[JsonIgnore]
		public TroopTemplate[] spawnTroops
		{
			get {
				if (_spawnTroops == null || _spawnTroops.Length != spawnTroops_ids.Length) {
					var _db = GetDb<GameConfig>();
					// Troop ids resolve through GetTroopById. Array.ConvertAll keeps the order of
					// spawnTroops_ids, so index i of the result belongs to id i.
					_spawnTroops = Array.ConvertAll(spawnTroops_ids, _db.GetTroopById);
				}
				return _spawnTroops;
			}
		}

		private BuildingTemplate _spawnBuilding;

		[JsonIgnore]
		public BuildingTemplate spawnBuilding
		{
			get {
				// Single references pass the cached object and the id to _IsPropertyDirty, which
				// decides between returning the cache and calling the lookup again.
				if (_IsPropertyDirty(_spawnBuilding, spawnBuilding_id)) {
					_spawnBuilding = GetDb<GameConfig>().GetBuildingById(spawnBuilding_id);
				}
				return _spawnBuilding;
			}
		}

		private CombinerLevelTemplate _spawnCombiner;

		[JsonIgnore]
		public CombinerLevelTemplate spawnCombiner
		{
			get {
				if (_IsPropertyDirty(_spawnCombiner, spawnCombiner_id)) {
					_spawnCombiner = GetDb<GameConfig>().GetCombinerLevelTemplateById(spawnCombiner_id);
				}
				return _spawnCombiner;
			}
		}

		private ProjectileTemplate[] _spawnProjectiles;

		[JsonIgnore]
		public ProjectileTemplate[] spawnProjectiles
		{
			get {
				if (_spawnProjectiles == null || _spawnProjectiles.Length != spawnProjectiles_ids.Length) {
					var _db = GetDb<GameConfig>();
					_spawnProjectiles = Array.ConvertAll(spawnProjectiles_ids, _db.GetProjectileTemplateById);
				}
				return _spawnProjectiles;
			}
		}

		private EffectTemplate[] _spawnedTroopEffects;

		[JsonIgnore]
		public EffectTemplate[] spawnedTroopEffects
		{
			get {
				if (_spawnedTroopEffects == null || _spawnedTroopEffects.Length != spawnedTroopEffects_ids.Length) {
					var _db = GetDb<GameConfig>();
					// Uses the same lookup as effects, GetEffectTemplateById, but holds its own
					// cache.
					_spawnedTroopEffects = Array.ConvertAll(spawnedTroopEffects_ids, _db.GetEffectTemplateById);
				}
				return _spawnedTroopEffects;
			}
		}

		private UnityAsset _castOverlay;

		[JsonIgnore]
		public UnityAsset castOverlay
		{
			get {
				// castOverlay and spawnTechniqueVFX both resolve through GetUnityAssetById into
				// separate caches, while castOverlayPool goes through GetPoolById.
				if (_IsPropertyDirty(_castOverlay, castOverlay_id)) {
					_castOverlay = GetDb<GameConfig>().GetUnityAssetById(castOverlay_id);
				}
				return _castOverlay;
			}
		}

		private AssetPoolConfig _castOverlayPool;

		[JsonIgnore]
		public AssetPoolConfig castOverlayPool
		{
			get {
				if (_IsPropertyDirty(_castOverlayPool, castOverlayPool_id)) {
					_castOverlayPool = GetDb<GameConfig>().GetPoolById(castOverlayPool_id);
				}
				return _castOverlayPool;
			}
		}

		private UnityAsset _spawnTechniqueVFX;

		[JsonIgnore]
		public UnityAsset spawnTechniqueVFX
		{
			get {
				if (_IsPropertyDirty(_spawnTechniqueVFX, spawnTechniqueVFX_id)) {
					_spawnTechniqueVFX = GetDb<GameConfig>().GetUnityAssetById(spawnTechniqueVFX_id);
				}
				return _spawnTechniqueVFX;
			}
		}

		public AbilityTemplate()
		{
		}

		/// <summary>
		/// Static entry point that hands the stream to Create with this type and returns the built
		/// AbilityTemplate.
		/// </summary>
		public static AbilityTemplate ReadAndCreate(ProtoInput _input) {
			return Create<AbilityTemplate>(_input);
		}

		/// <summary>
		/// Each call handles one key. Plain fields and whole arrays from ReadStrings or ReadFloats
		/// replace the current value, so a repeated key keeps the last one read.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 2: {
					this.id = _input.ReadString();
					break;
				}
				// field: tags
				case 3: {
					// Each key-3 entry holds one tag, so a list of three tags arrives as three
					// entries and the array grows from 0 to 1 to 2 to 3. Because the list starts
					// from the current tags, reading into an instance that already has tags adds
					// to them instead of replacing them.
					var _items = new System.Collections.Generic.List<AbilityTag>(this.tags);
					_items.Add((AbilityTag)_input.ReadInt());
					this.tags = _items.ToArray();
					break;
				}
				// field: range
				case 4: {
					this.range = (FloatRange)_input.ReadObject(typeof(FloatRange));
					break;
				}
				// field: areaRange
				case 5: {
					this.areaRange = (FloatRange)_input.ReadObject(typeof(FloatRange));
					break;
				}
				// field: outerMaxRange
				case 6: {
					this.outerMaxRange = _input.ReadFloat();
					break;
				}
				// field: targets
				case 7: {
					// targets grows the same way as tags, one AbilityTargets value per key-7
					// entry.
					var _items = new System.Collections.Generic.List<AbilityTargets>(this.targets);
					_items.Add((AbilityTargets)_input.ReadInt());
					this.targets = _items.ToArray();
					break;
				}
				// field: targetableFlags
				case 8: {
					this.targetableFlags = _input.ReadStrings();
					break;
				}
				// field: nonTargetableFlags
				case 9: {
					this.nonTargetableFlags = _input.ReadStrings();
					break;
				}
				// field: preferences
				case 10: {
					this.preferences = _input.ReadStrings();
					break;
				}
				// field: maxTargets
				case 11: {
					this.maxTargets = _input.ReadUint();
					break;
				}
				// field: chance
				case 12: {
					this.chance = _input.ReadFloat();
					break;
				}
				// field: chanceToChoose
				case 13: {
					this.chanceToChoose = _input.ReadFloat();
					break;
				}
				// field: resistibleType
				case 14: {
					this.resistibleType = _input.ReadString();
					break;
				}
				// field: cooldown
				case 15: {
					this.cooldown = _input.ReadFloat();
					break;
				}
				// field: castTime
				case 16: {
					this.castTime = _input.ReadFloat();
					break;
				}
				// field: castTimes
				case 17: {
					this.castTimes = _input.ReadFloats();
					break;
				}
				// field: postCastTime
				case 18: {
					this.postCastTime = _input.ReadFloat();
					break;
				}
				// field: postCastTimes
				case 19: {
					this.postCastTimes = _input.ReadFloats();
					break;
				}
				// field: animatesOncePerSequence
				case 20: {
					this.animatesOncePerSequence = _input.ReadBool();
					break;
				}
				// field: takeTurnsTimer
				case 21: {
					this.takeTurnsTimer = _input.ReadFloat();
					break;
				}
				// field: reevaluateTarget
				case 22: {
					this.reevaluateTarget = _input.ReadBool();
					break;
				}
				// field: postCastRetarget
				case 23: {
					// Enum fields are cast from the raw int with no range check, so a number with
					// no named member is kept as it is.
					this.postCastRetarget = (PostCastRetargetStrategy)_input.ReadInt();
					break;
				}
				// field: requiresLineOfSight
				case 24: {
					this.requiresLineOfSight = _input.ReadBool();
					break;
				}
				// field: damagedTargetBias
				case 25: {
					this.damagedTargetBias = _input.ReadFloat();
					break;
				}
				// field: damage
				case 26: {
					// damage, beamTemplate, feedbackGroup, range and areaRange are nested objects
					// with no initializer, so they stay null when their key is absent.
					this.damage = (DamageInfo)_input.ReadObject(typeof(DamageInfo));
					break;
				}
				// field: shakeMultiplier
				case 27: {
					this.shakeMultiplier = _input.ReadFloat();
					break;
				}
				// field: effects_ids
				case 28: {
					this.effects_ids = _input.ReadStrings();
					break;
				}
				// field: childAbilities_ids
				case 29: {
					this.childAbilities_ids = _input.ReadStrings();
					break;
				}
				// field: spawnTroops_ids
				case 30: {
					this.spawnTroops_ids = _input.ReadStrings();
					break;
				}
				// field: spawnBuilding_id
				case 31: {
					this.spawnBuilding_id = _input.ReadString();
					break;
				}
				// field: spawnCombiner_id
				case 32: {
					this.spawnCombiner_id = _input.ReadString();
					break;
				}
				// field: spawnProjectiles_ids
				case 33: {
					this.spawnProjectiles_ids = _input.ReadStrings();
					break;
				}
				// field: spawnedTroopEffects_ids
				case 34: {
					this.spawnedTroopEffects_ids = _input.ReadStrings();
					break;
				}
				// field: spawnSpecial
				case 35: {
					this.spawnSpecial = _input.ReadBool();
					break;
				}
				// field: spawnDistance
				case 36: {
					this.spawnDistance = _input.ReadFloat();
					break;
				}
				// field: spawnLateralDistance
				case 37: {
					this.spawnLateralDistance = _input.ReadFloat();
					break;
				}
				// field: projectileHeight
				case 38: {
					this.projectileHeight = _input.ReadFloat();
					break;
				}
				// field: vfxNode
				case 39: {
					this.vfxNode = (VFXNodeType)_input.ReadInt();
					break;
				}
				// field: targetDeathAnimationParameter
				case 40: {
					this.targetDeathAnimationParameter = _input.ReadString();
					break;
				}
				// field: castOverlay_id
				case 41: {
					this.castOverlay_id = _input.ReadString();
					break;
				}
				// field: castOverlayPool_id
				case 42: {
					this.castOverlayPool_id = _input.ReadString();
					break;
				}
				// field: spawnTechniqueVFX_id
				case 43: {
					this.spawnTechniqueVFX_id = _input.ReadString();
					break;
				}
				// field: beamTemplate
				case 44: {
					this.beamTemplate = (BeamTemplate)_input.ReadObject(typeof(BeamTemplate));
					break;
				}
				// field: feedbackGroup
				case 45: {
					this.feedbackGroup = (FeedbackGroup)_input.ReadObject(typeof(FeedbackGroup));
					break;
				}
				// Key 1 and any key above 45 end here.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Calls base.Write first, then emits this class's fields in key order 2 to 45, leaving out
		/// each scalar that equals its default.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(2, this.id);
			}
			// The null check guards only the loop, and an empty tags array writes nothing. Each
			// tag is written as its int under key 3, matching the one-value-per-entry read.
			if (this.tags != null) {
				foreach (var _item in this.tags) {
					_output.Write(3, (int)_item);
				}
			}
			if (this.range != null) {
				_output.Write(4, this.range);
			}
			if (this.areaRange != null) {
				_output.Write(5, this.areaRange);
			}
			// Float fields are compared with 0, so both 0 and -0 are left out, while NaN is not
			// equal to 0 and is written.
			if (this.outerMaxRange != 0) {
				_output.Write(6, this.outerMaxRange);
			}
			if (this.targets != null) {
				foreach (var _item in this.targets) {
					_output.Write(7, (int)_item);
				}
			}
			// String and float arrays go to Write with no check, so empty arrays are handed to
			// ProtoOutput too.
			_output.Write(8, this.targetableFlags);
			_output.Write(9, this.nonTargetableFlags);
			_output.Write(10, this.preferences);
			if (this.maxTargets != 0) {
				_output.Write(11, this.maxTargets);
			}
			if (this.chance != 0) {
				_output.Write(12, this.chance);
			}
			if (this.chanceToChoose != 0) {
				_output.Write(13, this.chanceToChoose);
			}
			if (!string.IsNullOrEmpty(this.resistibleType)) {
				_output.Write(14, this.resistibleType);
			}
			if (this.cooldown != 0) {
				_output.Write(15, this.cooldown);
			}
			if (this.castTime != 0) {
				_output.Write(16, this.castTime);
			}
			_output.Write(17, this.castTimes);
			if (this.postCastTime != 0) {
				_output.Write(18, this.postCastTime);
			}
			_output.Write(19, this.postCastTimes);
			// Bools are written only when true, so a reader that finds no key 20 keeps false.
			if (this.animatesOncePerSequence) {
				_output.Write(20, this.animatesOncePerSequence);
			}
			if (this.takeTurnsTimer != 0) {
				_output.Write(21, this.takeTurnsTimer);
			}
			if (this.reevaluateTarget) {
				_output.Write(22, this.reevaluateTarget);
			}
			// default(PostCastRetargetStrategy) is the enum value 0, so a postCastRetarget of 0 is
			// left out and reads back as 0.
			if (this.postCastRetarget != default(PostCastRetargetStrategy)) {
				_output.Write(23, (int)this.postCastRetarget);
			}
			if (this.requiresLineOfSight) {
				_output.Write(24, this.requiresLineOfSight);
			}
			if (this.damagedTargetBias != 0) {
				_output.Write(25, this.damagedTargetBias);
			}
			if (this.damage != null) {
				_output.Write(26, this.damage);
			}
			if (this.shakeMultiplier != 0) {
				_output.Write(27, this.shakeMultiplier);
			}
			// The stored id arrays are written, not the resolved getters, so resolved config
			// objects never reach the output.
			_output.Write(28, this.effects_ids);
			_output.Write(29, this.childAbilities_ids);
			_output.Write(30, this.spawnTroops_ids);
			if (!string.IsNullOrEmpty(this.spawnBuilding_id)) {
				_output.Write(31, this.spawnBuilding_id);
			}
			if (!string.IsNullOrEmpty(this.spawnCombiner_id)) {
				_output.Write(32, this.spawnCombiner_id);
			}
			_output.Write(33, this.spawnProjectiles_ids);
			_output.Write(34, this.spawnedTroopEffects_ids);
			if (this.spawnSpecial) {
				_output.Write(35, this.spawnSpecial);
			}
			if (this.spawnDistance != 0) {
				_output.Write(36, this.spawnDistance);
			}
			if (this.spawnLateralDistance != 0) {
				_output.Write(37, this.spawnLateralDistance);
			}
			if (this.projectileHeight != 0) {
				_output.Write(38, this.projectileHeight);
			}
			if (this.vfxNode != default(VFXNodeType)) {
				_output.Write(39, (int)this.vfxNode);
			}
			// Empty and null strings are both skipped, and a fresh reader then keeps the initial
			// empty string.
			if (!string.IsNullOrEmpty(this.targetDeathAnimationParameter)) {
				_output.Write(40, this.targetDeathAnimationParameter);
			}
			if (!string.IsNullOrEmpty(this.castOverlay_id)) {
				_output.Write(41, this.castOverlay_id);
			}
			if (!string.IsNullOrEmpty(this.castOverlayPool_id)) {
				_output.Write(42, this.castOverlayPool_id);
			}
			if (!string.IsNullOrEmpty(this.spawnTechniqueVFX_id)) {
				_output.Write(43, this.spawnTechniqueVFX_id);
			}
			if (this.beamTemplate != null) {
				_output.Write(44, this.beamTemplate);
			}
			if (this.feedbackGroup != null) {
				_output.Write(45, this.feedbackGroup);
			}
		}
	}
}
