/*
 * Adjusts a cast with damage and effect-time multipliers, optional troop and building overrides
 * for what gets spawned, and passive effects for spawned troops. ReadKey and Write carry these
 * under keys 1 to 5. The JsonIgnore properties resolve the id fields through GameConfig on demand.
 * They cache the arrays by length and the single building through _IsPropertyDirty.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CastModifier : RakshaItem {

		// Members
		public float damageMultiplier;
		public float effectTimeMultiplier;
		public string[] overrideSpawnTroops_ids = new string[0];
		public string overrideSpawnBuilding_id = "";
		public string[] troopSpawnPassiveEffects_ids = new string[0];

		private TroopTemplate[] _overrideSpawnTroops;

		[JsonIgnore]
		public TroopTemplate[] overrideSpawnTroops
		{
			get {
				// The cache is rebuilt when absent or when overrideSpawnTroops_ids has a different
				// length. With an empty id list the result is an empty array, not null.
				if (_overrideSpawnTroops == null || _overrideSpawnTroops.Length != overrideSpawnTroops_ids.Length) {
					var _db = GetDb<GameConfig>();
					_overrideSpawnTroops = Array.ConvertAll(overrideSpawnTroops_ids, _db.GetTroopById);
				}
				return _overrideSpawnTroops;
			}
		}

		private BuildingTemplate _overrideSpawnBuilding;

		[JsonIgnore]
		public BuildingTemplate overrideSpawnBuilding
		{
			get {
				if (_IsPropertyDirty(_overrideSpawnBuilding, overrideSpawnBuilding_id)) {
					_overrideSpawnBuilding = GetDb<GameConfig>().GetBuildingById(overrideSpawnBuilding_id);
				}
				return _overrideSpawnBuilding;
			}
		}

		private EffectTemplate[] _troopSpawnPassiveEffects;

		[JsonIgnore]
		public EffectTemplate[] troopSpawnPassiveEffects
		{
			get {
				if (_troopSpawnPassiveEffects == null || _troopSpawnPassiveEffects.Length != troopSpawnPassiveEffects_ids.Length) {
					var _db = GetDb<GameConfig>();
					_troopSpawnPassiveEffects = Array.ConvertAll(troopSpawnPassiveEffects_ids, _db.GetEffectTemplateById);
				}
				return _troopSpawnPassiveEffects;
			}
		}

		public CastModifier()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: damageMultiplier
				case 1: {
					this.damageMultiplier = _input.ReadFloat();
					break;
				}
				// field: effectTimeMultiplier
				case 2: {
					this.effectTimeMultiplier = _input.ReadFloat();
					break;
				}
				// field: overrideSpawnTroops_ids
				case 3: {
					this.overrideSpawnTroops_ids = _input.ReadStrings();
					break;
				}
				// field: overrideSpawnBuilding_id
				case 4: {
					this.overrideSpawnBuilding_id = _input.ReadString();
					break;
				}
				// field: troopSpawnPassiveEffects_ids
				case 5: {
					this.troopSpawnPassiveEffects_ids = _input.ReadStrings();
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
			// Multipliers of exactly 0 are omitted and read back as 0. A modifier with no
			// multipliers set sends only its id lists and any building id.
			if (this.damageMultiplier != 0) {
				_output.Write(1, this.damageMultiplier);
			}
			if (this.effectTimeMultiplier != 0) {
				_output.Write(2, this.effectTimeMultiplier);
			}
			// The troop and effect id arrays are written on every call; only the single building
			// id is conditional.
			_output.Write(3, this.overrideSpawnTroops_ids);
			if (!string.IsNullOrEmpty(this.overrideSpawnBuilding_id)) {
				_output.Write(4, this.overrideSpawnBuilding_id);
			}
			_output.Write(5, this.troopSpawnPassiveEffects_ids);
		}
	}
}
