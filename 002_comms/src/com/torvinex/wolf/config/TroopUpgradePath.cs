/*
 * Describes one troop upgrade path: its troop identity, star count, technique, a rival path,
 * rewards for duplicates, spark on duplicate unlock, portrait and detail prefab, abilities against
 * enemy troops, an auto-select level scale, speed and string extensions. ReadKey fills keys 1–13.
 * Write emits them without empty ids or zero numbers, but always writes the three arrays. Six
 * properties turn ids into GameConfig objects on first use and keep them in private caches.
 * TroopTemplate reads speed, and the identity's name and description, through this class.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopUpgradePath : RakshaItem {

		// Members
		public string id = "";
		public string troopIdentity_id = "";
		public int troopStars;
		public string technique_id = "";
		public string rivalUpgradePath_id = "";
		/// <summary>
		/// Rewards are held as BaseReward and are built through BaseReward.ReadAndCreate when read.
		/// </summary>
		public BaseReward[] duplicateRewards = new BaseReward[0];
		public int sparkOnDuplicateUnlock;
		public string portrait_id = "";
		public string detailPrefab_id = "";
		public string[] abilitiesVsEnemyTroops_ids = new string[0];
		public float dispatchAutoSelectLevelScale;
		public float speed;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		private TroopIdentityTemplate _troopIdentity;

		[JsonIgnore]
		public TroopIdentityTemplate troopIdentity
		{
			get {
				if (_IsPropertyDirty(_troopIdentity, troopIdentity_id)) {
					// The identity lookup runs only when _IsPropertyDirty returns true for the
					// cache and the id.
					_troopIdentity = GetDb<GameConfig>().GetTroopIdentityById(troopIdentity_id);
				}
				return _troopIdentity;
			}
		}

		private TechniqueTemplate _technique;

		[JsonIgnore]
		public TechniqueTemplate technique
		{
			get {
				if (_IsPropertyDirty(_technique, technique_id)) {
					_technique = GetDb<GameConfig>().GetTechniqueTemplateById(technique_id);
				}
				return _technique;
			}
		}

		/// <summary>
		/// Caches another TroopUpgradePath found by rivalUpgradePath_id. Each read resolves only
		/// one step, so paths that name each other don't recurse here.
		/// </summary>
		private TroopUpgradePath _rivalUpgradePath;

		[JsonIgnore]
		public TroopUpgradePath rivalUpgradePath
		{
			get {
				if (_IsPropertyDirty(_rivalUpgradePath, rivalUpgradePath_id)) {
					_rivalUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(rivalUpgradePath_id);
				}
				return _rivalUpgradePath;
			}
		}

		private ScalingSprite _portrait;

		[JsonIgnore]
		public ScalingSprite portrait
		{
			get {
				if (_IsPropertyDirty(_portrait, portrait_id)) {
					// The portrait resolves to a ScalingSprite, not a UnityAsset, through
					// GetScalingSpriteById.
					_portrait = GetDb<GameConfig>().GetScalingSpriteById(portrait_id);
				}
				return _portrait;
			}
		}

		private UnityAsset _detailPrefab;

		[JsonIgnore]
		public UnityAsset detailPrefab
		{
			get {
				if (_IsPropertyDirty(_detailPrefab, detailPrefab_id)) {
					_detailPrefab = GetDb<GameConfig>().GetUnityAssetById(detailPrefab_id);
				}
				return _detailPrefab;
			}
		}

		private AbilityTemplate[] _abilitiesVsEnemyTroops;

		[JsonIgnore]
		public AbilityTemplate[] abilitiesVsEnemyTroops
		{
			get {
				// Unlike the single-id caches, this array is rebuilt only when it is null or its
				// length differs from abilitiesVsEnemyTroops_ids. Changes that keep the same count
				// keep the old objects.
				if (_abilitiesVsEnemyTroops == null || _abilitiesVsEnemyTroops.Length != abilitiesVsEnemyTroops_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilitiesVsEnemyTroops = Array.ConvertAll(abilitiesVsEnemyTroops_ids, _db.GetAbilityById);
				}
				return _abilitiesVsEnemyTroops;
			}
		}

		public TroopUpgradePath()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: troopIdentity_id
				case 2: {
					this.troopIdentity_id = _input.ReadString();
					break;
				}
				// field: troopStars
				case 3: {
					this.troopStars = _input.ReadInt();
					break;
				}
				// field: technique_id
				case 4: {
					this.technique_id = _input.ReadString();
					break;
				}
				// field: rivalUpgradePath_id
				case 5: {
					this.rivalUpgradePath_id = _input.ReadString();
					break;
				}
				// field: duplicateRewards
				case 6: {
					// Assigning a new array replaces the previous rewards rather than adding to
					// them.
					this.duplicateRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
					break;
				}
				// field: sparkOnDuplicateUnlock
				case 7: {
					this.sparkOnDuplicateUnlock = _input.ReadInt();
					break;
				}
				// field: portrait_id
				case 8: {
					this.portrait_id = _input.ReadString();
					break;
				}
				// field: detailPrefab_id
				case 9: {
					this.detailPrefab_id = _input.ReadString();
					break;
				}
				// field: abilitiesVsEnemyTroops_ids
				case 10: {
					this.abilitiesVsEnemyTroops_ids = _input.ReadStrings();
					break;
				}
				// field: dispatchAutoSelectLevelScale
				case 11: {
					this.dispatchAutoSelectLevelScale = _input.ReadFloat();
					break;
				}
				// field: speed
				case 12: {
					this.speed = _input.ReadFloat();
					break;
				}
				// field: extensions
				case 13: {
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
			// Scalars and ids are written only when set, so when read back the missing ones keep
			// their defaults of empty string or zero.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.troopIdentity_id)) {
				_output.Write(2, this.troopIdentity_id);
			}
			if (this.troopStars != 0) {
				_output.Write(3, this.troopStars);
			}
			if (!string.IsNullOrEmpty(this.technique_id)) {
				_output.Write(4, this.technique_id);
			}
			if (!string.IsNullOrEmpty(this.rivalUpgradePath_id)) {
				_output.Write(5, this.rivalUpgradePath_id);
			}
			// duplicateRewards, abilitiesVsEnemyTroops_ids and extensions are passed to Write even
			// when they are empty.
			_output.Write(6, this.duplicateRewards);
			if (this.sparkOnDuplicateUnlock != 0) {
				_output.Write(7, this.sparkOnDuplicateUnlock);
			}
			if (!string.IsNullOrEmpty(this.portrait_id)) {
				_output.Write(8, this.portrait_id);
			}
			if (!string.IsNullOrEmpty(this.detailPrefab_id)) {
				_output.Write(9, this.detailPrefab_id);
			}
			_output.Write(10, this.abilitiesVsEnemyTroops_ids);
			if (this.dispatchAutoSelectLevelScale != 0) {
				_output.Write(11, this.dispatchAutoSelectLevelScale);
			}
			// A speed of 0 is left out. TroopTemplate.GetSpeed also returns 0 when no path is
			// found, so both cases look the same to callers.
			if (this.speed != 0) {
				_output.Write(12, this.speed);
			}
			_output.Write(13, this.extensions);
		}
	}
}
