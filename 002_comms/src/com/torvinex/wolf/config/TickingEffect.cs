/*
 * Defines a repeating effect: an interval, a list of ability ids, an optional DamageInfo and two
 * flags, at keys 1 to 5. The abilities property turns the whole id list into AbilityTemplate
 * objects in one pass and caches the array. Unknown keys are skipped on read, and Write always
 * hands the id array to the writer.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TickingEffect : RakshaItem {

		// Members
		public float intervalSeconds;
		public string[] abilities_ids = new string[0];
		public DamageInfo damage;
		public bool showCombatText;
		public bool useOriginalCaster;

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get {
				// The cache is rebuilt when it is missing or its length differs from
				// abilities_ids. For example, with 3 ids and a cached array of 2, ConvertAll runs
				// again and produces 3 lookups. With 3 ids and a cached array of 3, the cached
				// array is returned.
				if (_abilities == null || _abilities.Length != abilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					// ConvertAll calls GetAbilityById once per id, in order, so _abilities[i]
					// corresponds to abilities_ids[i].
					_abilities = Array.ConvertAll(abilities_ids, _db.GetAbilityById);
				}
				return _abilities;
			}
		}

		public TickingEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: intervalSeconds
				case 1: {
					this.intervalSeconds = _input.ReadFloat();
					break;
				}
				// field: abilities_ids
				case 2: {
					this.abilities_ids = _input.ReadStrings();
					break;
				}
				// field: damage
				case 3: {
					this.damage = (DamageInfo)_input.ReadObject(typeof(DamageInfo));
					break;
				}
				// field: showCombatText
				case 4: {
					this.showCombatText = _input.ReadBool();
					break;
				}
				// field: useOriginalCaster
				case 5: {
					this.useOriginalCaster = _input.ReadBool();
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
			if (this.intervalSeconds != 0) {
				_output.Write(1, this.intervalSeconds);
			}
			// abilities_ids is written with no empty check, unlike the scalar fields around it.
			_output.Write(2, this.abilities_ids);
			if (this.damage != null) {
				_output.Write(3, this.damage);
			}
			if (this.showCombatText) {
				_output.Write(4, this.showCombatText);
			}
			if (this.useOriginalCaster) {
				_output.Write(5, this.useOriginalCaster);
			}
		}
	}
}
