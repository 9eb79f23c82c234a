/*
 * Extends EntityTemplate with troop upgrade data: the upgrade path, required XP, stage, costs,
 * upgrade rewards, offensive power and an ability used after entrance. Name, description and speed
 * come from the upgrade path and its troop identity when those can be looked up. GetAllLevelsBelow
 * collects troops on the same path from GameConfig. This class reads keys 16–23 and passes every
 * other key to EntityTemplate.
 */
using System;
using raksha;
using JsonFx.Json;
using System.Collections.Generic;

namespace com.torvinex.wolf.config
{
	public class TroopTemplate : EntityTemplate {

		// Members
		public string troopUpgradePath_id = "";
		public int xpRequired;
		public TroopStage troopStage;
		public Resource[] costs = new Resource[0];
		public BaseReward[] upgradeRewards = new BaseReward[0];
		public int offensivePower;
		public string abilityAfterEntrance_id = "";

		private TroopUpgradePath _troopUpgradePath;

		[JsonIgnore]
		public TroopUpgradePath troopUpgradePath
		{
			get {
				if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) {
					_troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id);
				}
				return _troopUpgradePath;
			}
		}

		private AbilityTemplate _abilityAfterEntrance;

		[JsonIgnore]
		public AbilityTemplate abilityAfterEntrance
		{
			get {
				if (_IsPropertyDirty(_abilityAfterEntrance, abilityAfterEntrance_id)) {
					_abilityAfterEntrance = GetDb<GameConfig>().GetAbilityById(abilityAfterEntrance_id);
				}
				return _abilityAfterEntrance;
			}
		}

		public TroopTemplate()
		{
		}

		public override string GetName()
		{
			// Falls back to the inherited name when the path or its identity can't be looked up.
			// Each access to troopUpgradePath runs its cache check.
			return troopUpgradePath != null && troopUpgradePath.troopIdentity != null ? troopUpgradePath.troopIdentity.name : name;
		}

		public override string GetDescription()
		{
			return troopUpgradePath != null && troopUpgradePath.troopIdentity != null ? troopUpgradePath.troopIdentity.description : description;
		}

		public override float GetSpeed()
		{
			// Speed comes only from the upgrade path, and is 0 when there is none.
			return troopUpgradePath != null ? troopUpgradePath.speed : 0f;
		}

		public List<TroopTemplate> GetAllLevelsBelow()
		{
			var levels = new List<TroopTemplate>();
			foreach (var troop in GetDb<GameConfig>().troops) {
				// Matches on the raw id string and also keeps troops at this same level, so this
				// template itself is included if it appears in troops.
				if (troop != null && troop.troopUpgradePath_id == troopUpgradePath_id && troop.level <= level) {
					levels.Add(troop);
				}
			}
			// Sorts the highest level first: for levels 1, 3 and 2 at level 3, the result is 3, 2,
			// 1.
			levels.Sort((a, b) => b.level - a.level);
			return levels;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopUpgradePath_id
				case 16: {
					this.troopUpgradePath_id = _input.ReadString();
					break;
				}
				// field: xpRequired
				case 17: {
					this.xpRequired = _input.ReadInt();
					break;
				}
				// field: troopStage
				case 18: {
					this.troopStage = (TroopStage)_input.ReadObject(typeof(TroopStage));
					break;
				}
				// field: costs
				case 19: {
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: upgradeRewards
				case 20: {
					// Elements are created through BaseReward.ReadAndCreate rather than from the
					// type alone. The array holds BaseReward, from which TroopSparkReward and
					// TroopUnlockReward derive.
					this.upgradeRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
					break;
				}
				// field: offensivePower
				case 21: {
					this.offensivePower = _input.ReadInt();
					break;
				}
				// field: abilityAfterEntrance_id
				case 23: {
					this.abilityAfterEntrance_id = _input.ReadString();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			// Base fields are written before this class's keys.
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.troopUpgradePath_id)) {
				_output.Write(16, this.troopUpgradePath_id);
			}
			if (this.xpRequired != 0) {
				_output.Write(17, this.xpRequired);
			}
			if (this.troopStage != null) {
				_output.Write(18, this.troopStage);
			}
			_output.Write(19, this.costs);
			_output.Write(20, this.upgradeRewards);
			if (this.offensivePower != 0) {
				_output.Write(21, this.offensivePower);
			}
			if (!string.IsNullOrEmpty(this.abilityAfterEntrance_id)) {
				_output.Write(23, this.abilityAfterEntrance_id);
			}
		}
	}
}
