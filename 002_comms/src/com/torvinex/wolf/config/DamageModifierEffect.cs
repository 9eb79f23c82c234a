/*
 * Describes a damage modifier: its direction, an additive flag, a float value, lists of
 * damage-type and target-type strings, and trigger ability ids. The triggerAbilities property
 * resolves those ids to AbilityTemplate objects through GameConfig and caches the array.
 * JsonIgnore keeps JsonFx from serializing it.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class DamageModifierEffect : RakshaItem {

		// Members
		public DamageModifierDirection direction;
		public bool additive;
		public float value;
		public string[] damageTypes = new string[0];
		public string[] targetTypes = new string[0];
		public string[] triggerAbilities_ids = new string[0];

		private AbilityTemplate[] _triggerAbilities;

		[JsonIgnore]
		public AbilityTemplate[] triggerAbilities
		{
			get {
				// Rebuilt only when there is no cache or the number of ids changed. Entries map in
				// order through GetAbilityById.
				if (_triggerAbilities == null || _triggerAbilities.Length != triggerAbilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					_triggerAbilities = Array.ConvertAll(triggerAbilities_ids, _db.GetAbilityById);
				}
				return _triggerAbilities;
			}
		}

		public DamageModifierEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: direction
				case 1: {
					this.direction = (DamageModifierDirection)_input.ReadInt();
					break;
				}
				// field: additive
				case 2: {
					this.additive = _input.ReadBool();
					break;
				}
				// field: value
				case 3: {
					this.value = _input.ReadFloat();
					break;
				}
				// field: damageTypes
				case 4: {
					this.damageTypes = _input.ReadStrings();
					break;
				}
				// field: targetTypes
				case 5: {
					this.targetTypes = _input.ReadStrings();
					break;
				}
				// field: triggerAbilities_ids
				case 6: {
					this.triggerAbilities_ids = _input.ReadStrings();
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
		/// POSITIVE, a false additive flag and a zero value are not written and read back as those
		/// defaults. The three string arrays are always passed to the output.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.direction != default(DamageModifierDirection)) {
				_output.Write(1, (int)this.direction);
			}
			if (this.additive) {
				_output.Write(2, this.additive);
			}
			if (this.value != 0) {
				_output.Write(3, this.value);
			}
			_output.Write(4, this.damageTypes);
			_output.Write(5, this.targetTypes);
			_output.Write(6, this.triggerAbilities_ids);
		}
	}
}
