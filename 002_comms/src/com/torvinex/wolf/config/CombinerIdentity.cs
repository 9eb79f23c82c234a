/*
 * Describes one combiner in the game config: the ids of its faction, rival, required troops and
 * art assets, its star levels, unlock costs and time, texts and shared entity data. Each *_id
 * string is the stored form. The matching JsonIgnore property resolves that id through
 * GetDb<GameConfig>() when read and keeps the result in a private field, so JsonFx serialization
 * skips the resolved objects. Level templates are not held here: they are found by scanning
 * GameConfig.combinerLevelTemplates for entries whose combiner_id equals this id. Star levels come
 * from the local starLevels array.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CombinerIdentity : RakshaItem {

		// Members
		public string id = "";
		public string faction_id = "";
		public string rivalCombinerIdentity_id = "";
		public CombinerStarLevelTemplate[] starLevels = new CombinerStarLevelTemplate[0];
		public string[] requiredTroopIdentities_ids = new string[0];
		public Resource[] unlockCosts = new Resource[0];
		public int unlockTimeInSeconds;
		public string battleHUDSprite_id = "";
		public string portraitSprite_id = "";
		public string detailPrefab_id = "";
		public string labBuildingPrefab_id = "";
		public TroopView view;
		public VFXSetTemplate mainVFXSet;
		public string levelUpText = "";
		public string rankUpText = "";
		public string unlockText = "";
		public string numOfNumBotsUnlocked = "";
		public EntityTemplateCommon entityCommon;

		/// <summary>
		/// Cache for faction. It is refetched from GameConfig by faction_id whenever
		/// _IsPropertyDirty reports it against the current id. The rival, sprite and prefab
		/// properties below follow the same pattern.
		/// </summary>
		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get {
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}

		private CombinerIdentity _rivalCombinerIdentity;

		[JsonIgnore]
		public CombinerIdentity rivalCombinerIdentity
		{
			get {
				if (_IsPropertyDirty(_rivalCombinerIdentity, rivalCombinerIdentity_id)) {
					_rivalCombinerIdentity = GetDb<GameConfig>().GetCombinerIdentityById(rivalCombinerIdentity_id);
				}
				return _rivalCombinerIdentity;
			}
		}

		/// <summary>
		/// Cache of troop identities, one per id, in the same order as the ids.
		/// </summary>
		private TroopIdentityTemplate[] _requiredTroopIdentities;

		[JsonIgnore]
		public TroopIdentityTemplate[] requiredTroopIdentities
		{
			get {
				// Rebuilt only when there is no cache or when the number of ids differs from the
				// cached length. Otherwise the cached array is returned without comparing the ids
				// themselves.
				if (_requiredTroopIdentities == null || _requiredTroopIdentities.Length != requiredTroopIdentities_ids.Length) {
					var _db = GetDb<GameConfig>();
					// Array.ConvertAll calls GetTroopIdentityById once per id, so entry i of the
					// result belongs to requiredTroopIdentities_ids[i].
					_requiredTroopIdentities = Array.ConvertAll(requiredTroopIdentities_ids, _db.GetTroopIdentityById);
				}
				return _requiredTroopIdentities;
			}
		}

		private UnityAsset _battleHUDSprite;

		[JsonIgnore]
		public UnityAsset battleHUDSprite
		{
			get {
				if (_IsPropertyDirty(_battleHUDSprite, battleHUDSprite_id)) {
					_battleHUDSprite = GetDb<GameConfig>().GetUnityAssetById(battleHUDSprite_id);
				}
				return _battleHUDSprite;
			}
		}

		private UnityAsset _portraitSprite;

		[JsonIgnore]
		public UnityAsset portraitSprite
		{
			get {
				if (_IsPropertyDirty(_portraitSprite, portraitSprite_id)) {
					_portraitSprite = GetDb<GameConfig>().GetUnityAssetById(portraitSprite_id);
				}
				return _portraitSprite;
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

		private UnityAsset _labBuildingPrefab;

		[JsonIgnore]
		public UnityAsset labBuildingPrefab
		{
			get {
				if (_IsPropertyDirty(_labBuildingPrefab, labBuildingPrefab_id)) {
					_labBuildingPrefab = GetDb<GameConfig>().GetUnityAssetById(labBuildingPrefab_id);
				}
				return _labBuildingPrefab;
			}
		}

		public CombinerIdentity()
		{
		}

		/// <summary>
		/// A combiner never levelled up (level 0) is at the first level of its star rank.
		/// </summary>
		public CombinerLevelTemplate GetLevelTemplate(int stars, int level)
		{
			// Scans every level template in GameConfig and returns the first one matching this
			// combiner's id, the given stars and the clamped level. Example: stars 3 with level -2
			// also searches for stars 3, level 1. Returns null when nothing matches.
			foreach (var template in GetDb<GameConfig>().combinerLevelTemplates) {
				if (template != null && template.combiner_id == id && template.stars == stars && template.level == Math.Max(1, level)) {
					return template;
				}
			}
			return null;
		}

		/// <summary>
		/// The level template with the fewest stars, and of those the lowest level.
		/// </summary>
		public CombinerLevelTemplate GetLowestLevelTemplate()
		{
			CombinerLevelTemplate lowest = null;
			// Replaces the current best only on a strictly smaller star count, or on equal stars
			// with a strictly smaller level. Example: entries (stars, level) of (2,1), (1,3),
			// (1,2) give (1,2). Among exact ties the first one seen is kept, and the result is
			// null when this combiner has no templates.
			foreach (var template in GetDb<GameConfig>().combinerLevelTemplates) {
				if (template != null && template.combiner_id == id &&
					(lowest == null || template.stars < lowest.stars || (template.stars == lowest.stars && template.level < lowest.level))) {
					lowest = template;
				}
			}
			return lowest;
		}

		public CombinerStarLevelTemplate GetStarLevelTemplate(int stars)
		{
			// Searches the local starLevels array, not GameConfig. Returns the first entry with
			// exactly this star count or null, so later duplicates are never returned.
			foreach (var starLevel in starLevels) {
				if (starLevel != null && starLevel.stars == stars) {
					return starLevel;
				}
			}
			return null;
		}

		public CombinerStarLevelTemplate GetMaxStarLevelTemplate()
		{
			// The strictly greater comparison keeps the first of several equal top entries. An
			// empty or all-null starLevels gives null. Example: stars 1, 3, 2 yield the entry with
			// 3.
			CombinerStarLevelTemplate max = null;
			foreach (var starLevel in starLevels) {
				if (starLevel != null && (max == null || starLevel.stars > max.stars)) {
					max = starLevel;
				}
			}
			return max;
		}

		/// <summary>
		/// Sets the single field for _key from the input. Fields whose keys never arrive keep their
		/// declared defaults: empty strings, empty arrays or null objects.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: faction_id
				case 2: {
					this.faction_id = _input.ReadString();
					break;
				}
				// field: rivalCombinerIdentity_id
				case 3: {
					this.rivalCombinerIdentity_id = _input.ReadString();
					break;
				}
				// field: starLevels
				case 4: {
					this.starLevels = (CombinerStarLevelTemplate[])_input.ReadObjects(typeof(CombinerStarLevelTemplate));
					break;
				}
				// field: requiredTroopIdentities_ids
				case 5: {
					this.requiredTroopIdentities_ids = _input.ReadStrings();
					break;
				}
				// field: unlockCosts
				case 6: {
					this.unlockCosts = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: unlockTimeInSeconds
				case 7: {
					this.unlockTimeInSeconds = _input.ReadInt();
					break;
				}
				// field: battleHUDSprite_id
				case 8: {
					this.battleHUDSprite_id = _input.ReadString();
					break;
				}
				// field: portraitSprite_id
				case 9: {
					this.portraitSprite_id = _input.ReadString();
					break;
				}
				// field: detailPrefab_id
				case 10: {
					this.detailPrefab_id = _input.ReadString();
					break;
				}
				// field: labBuildingPrefab_id
				case 11: {
					this.labBuildingPrefab_id = _input.ReadString();
					break;
				}
				// field: view
				case 12: {
					this.view = (TroopView)_input.ReadObject(typeof(TroopView));
					break;
				}
				// field: mainVFXSet
				case 13: {
					this.mainVFXSet = (VFXSetTemplate)_input.ReadObject(typeof(VFXSetTemplate));
					break;
				}
				// field: levelUpText
				case 14: {
					this.levelUpText = _input.ReadString();
					break;
				}
				// field: rankUpText
				case 15: {
					this.rankUpText = _input.ReadString();
					break;
				}
				// field: unlockText
				case 16: {
					this.unlockText = _input.ReadString();
					break;
				}
				// field: numOfNumBotsUnlocked
				case 17: {
					this.numOfNumBotsUnlocked = _input.ReadString();
					break;
				}
				// field: entityCommon
				case 18: {
					this.entityCommon = (EntityTemplateCommon)_input.ReadObject(typeof(EntityTemplateCommon));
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
		/// Null or empty strings, a zero unlockTimeInSeconds and null objects are left out, so a
		/// reader ends up with the declared defaults for them; a null string comes back as empty.
		/// The arrays at keys 4 to 6 are passed to the output every time.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			if (!string.IsNullOrEmpty(this.faction_id)) {
				_output.Write(2, this.faction_id);
			}
			if (!string.IsNullOrEmpty(this.rivalCombinerIdentity_id)) {
				_output.Write(3, this.rivalCombinerIdentity_id);
			}
			_output.Write(4, this.starLevels);
			_output.Write(5, this.requiredTroopIdentities_ids);
			_output.Write(6, this.unlockCosts);
			if (this.unlockTimeInSeconds != 0) {
				_output.Write(7, this.unlockTimeInSeconds);
			}
			if (!string.IsNullOrEmpty(this.battleHUDSprite_id)) {
				_output.Write(8, this.battleHUDSprite_id);
			}
			if (!string.IsNullOrEmpty(this.portraitSprite_id)) {
				_output.Write(9, this.portraitSprite_id);
			}
			if (!string.IsNullOrEmpty(this.detailPrefab_id)) {
				_output.Write(10, this.detailPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.labBuildingPrefab_id)) {
				_output.Write(11, this.labBuildingPrefab_id);
			}
			if (this.view != null) {
				_output.Write(12, this.view);
			}
			if (this.mainVFXSet != null) {
				_output.Write(13, this.mainVFXSet);
			}
			if (!string.IsNullOrEmpty(this.levelUpText)) {
				_output.Write(14, this.levelUpText);
			}
			if (!string.IsNullOrEmpty(this.rankUpText)) {
				_output.Write(15, this.rankUpText);
			}
			if (!string.IsNullOrEmpty(this.unlockText)) {
				_output.Write(16, this.unlockText);
			}
			if (!string.IsNullOrEmpty(this.numOfNumBotsUnlocked)) {
				_output.Write(17, this.numOfNumBotsUnlocked);
			}
			if (this.entityCommon != null) {
				_output.Write(18, this.entityCommon);
			}
		}
	}
}
