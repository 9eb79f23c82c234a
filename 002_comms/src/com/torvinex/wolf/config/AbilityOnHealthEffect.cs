/*
 * Keeps three id lists (abilities_ids, abilityFromParent_ids and abilityToParent_ids) and turns
 * each into AbilityTemplate objects only when its property is read. Only the id arrays go to the
 * stream, under keys 1 to 3. The resolved arrays carry JsonIgnore, so they stay out of JSON
 * output.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AbilityOnHealthEffect : RakshaItem {

		// Members
		public string[] abilities_ids = new string[0];
		public string[] abilityFromParent_ids = new string[0];
		public string[] abilityToParent_ids = new string[0];

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get {
				// Each of the three caches is separate and follows the same rule. It is rebuilt
				// from GameConfig when null or when its id array's length differs, so the first
				// read does the lookup and later reads return the same array.
				if (_abilities == null || _abilities.Length != abilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilities = Array.ConvertAll(abilities_ids, _db.GetAbilityById);
				}
				return _abilities;
			}
		}

		private AbilityTemplate[] _abilityFromParent;

		[JsonIgnore]
		public AbilityTemplate[] abilityFromParent
		{
			get {
				if (_abilityFromParent == null || _abilityFromParent.Length != abilityFromParent_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilityFromParent = Array.ConvertAll(abilityFromParent_ids, _db.GetAbilityById);
				}
				return _abilityFromParent;
			}
		}

		private AbilityTemplate[] _abilityToParent;

		[JsonIgnore]
		public AbilityTemplate[] abilityToParent
		{
			get {
				if (_abilityToParent == null || _abilityToParent.Length != abilityToParent_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilityToParent = Array.ConvertAll(abilityToParent_ids, _db.GetAbilityById);
				}
				return _abilityToParent;
			}
		}

		public AbilityOnHealthEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: abilities_ids
				case 1: {
					this.abilities_ids = _input.ReadStrings();
					break;
				}
				// field: abilityFromParent_ids
				case 2: {
					this.abilityFromParent_ids = _input.ReadStrings();
					break;
				}
				// field: abilityToParent_ids
				case 3: {
					this.abilityToParent_ids = _input.ReadStrings();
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
		/// All three arrays are written with no emptiness check. ReadStrings in ReadKey replaces
		/// each array whole.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write(1, this.abilities_ids);
			_output.Write(2, this.abilityFromParent_ids);
			_output.Write(3, this.abilityToParent_ids);
		}
	}
}
