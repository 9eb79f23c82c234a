/*
 * Holds three lists of ability ids for an entity's combat and resolves each one into ability
 * objects from GameConfig when read, caching the result until the id count changes. Only the id
 * arrays are serialized, always under keys 1 to 3.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class EntityCombatAbilitiesTemplate : RakshaItem {

		// Members
		public string[] abilities_ids = new string[0];
		public string[] abilitiesOnDestroy_ids = new string[0];
		public string[] abilitiesProjectileWithinProximity_ids = new string[0];

		private EntityOffensiveAbilityTemplate[] _abilities;

		[JsonIgnore]
		public EntityOffensiveAbilityTemplate[] abilities
		{
			get {
				if (_abilities == null || _abilities.Length != abilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					// The as cast turns any ability that is not an EntityOffensiveAbilityTemplate
					// into null, so the array can hold null slots. For example, ids [a, b] where b
					// resolves to a plain AbilityTemplate give [a, null].
					_abilities = Array.ConvertAll(abilities_ids, _id => _db.GetAbilityById(_id) as EntityOffensiveAbilityTemplate);
				}
				return _abilities;
			}
		}

		private AbilityTemplate[] _abilitiesOnDestroy;

		[JsonIgnore]
		public AbilityTemplate[] abilitiesOnDestroy
		{
			get {
				// The other two lists keep the base AbilityTemplate type and need no cast.
				if (_abilitiesOnDestroy == null || _abilitiesOnDestroy.Length != abilitiesOnDestroy_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilitiesOnDestroy = Array.ConvertAll(abilitiesOnDestroy_ids, _db.GetAbilityById);
				}
				return _abilitiesOnDestroy;
			}
		}

		private AbilityTemplate[] _abilitiesProjectileWithinProximity;

		[JsonIgnore]
		public AbilityTemplate[] abilitiesProjectileWithinProximity
		{
			get {
				if (_abilitiesProjectileWithinProximity == null || _abilitiesProjectileWithinProximity.Length != abilitiesProjectileWithinProximity_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilitiesProjectileWithinProximity = Array.ConvertAll(abilitiesProjectileWithinProximity_ids, _db.GetAbilityById);
				}
				return _abilitiesProjectileWithinProximity;
			}
		}

		public EntityCombatAbilitiesTemplate()
		{
		}

		/// <summary>
		/// Each key replaces the whole array rather than appending to it, so the last occurrence of
		/// a key wins.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: abilities_ids
				case 1: {
					this.abilities_ids = _input.ReadStrings();
					break;
				}
				// field: abilitiesOnDestroy_ids
				case 2: {
					this.abilitiesOnDestroy_ids = _input.ReadStrings();
					break;
				}
				// field: abilitiesProjectileWithinProximity_ids
				case 3: {
					this.abilitiesProjectileWithinProximity_ids = _input.ReadStrings();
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
			_output.Write(1, this.abilities_ids);
			_output.Write(2, this.abilitiesOnDestroy_ids);
			_output.Write(3, this.abilitiesProjectileWithinProximity_ids);
		}
	}
}
