/*
 * Keeps three id lists, two naming abilities and one naming effect templates, and exposes each as
 * a lazily resolved array looked up in the GameConfig database. The id arrays are what ReadKey and
 * Write handle; the resolved arrays are caches that are never serialized.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ElementalEffect : RakshaItem {

		// Members
		public string[] fullManaDeathAbility_ids = new string[0];
		public string[] fullManaEffect_ids = new string[0];
		public string[] normalManaDeathAbility_ids = new string[0];

		private AbilityTemplate[] _fullManaDeathAbility;

		[JsonIgnore]
		public AbilityTemplate[] fullManaDeathAbility
		{
			get {
				// The cache is rebuilt only when it is missing or its length differs from the id
				// array's. For example, going from two ids to three rebuilds it, while replacing
				// two ids with two others returns the old pair.
				if (_fullManaDeathAbility == null || _fullManaDeathAbility.Length != fullManaDeathAbility_ids.Length) {
					var _db = GetDb<GameConfig>();
					// ConvertAll maps the ids in order, so slot i of the result belongs to
					// fullManaDeathAbility_ids[i].
					_fullManaDeathAbility = Array.ConvertAll(fullManaDeathAbility_ids, _db.GetAbilityById);
				}
				return _fullManaDeathAbility;
			}
		}

		private EffectTemplate[] _fullManaEffect;

		[JsonIgnore]
		public EffectTemplate[] fullManaEffect
		{
			get {
				if (_fullManaEffect == null || _fullManaEffect.Length != fullManaEffect_ids.Length) {
					var _db = GetDb<GameConfig>();
					_fullManaEffect = Array.ConvertAll(fullManaEffect_ids, _db.GetEffectTemplateById);
				}
				return _fullManaEffect;
			}
		}

		private AbilityTemplate[] _normalManaDeathAbility;

		[JsonIgnore]
		public AbilityTemplate[] normalManaDeathAbility
		{
			get {
				if (_normalManaDeathAbility == null || _normalManaDeathAbility.Length != normalManaDeathAbility_ids.Length) {
					var _db = GetDb<GameConfig>();
					_normalManaDeathAbility = Array.ConvertAll(normalManaDeathAbility_ids, _db.GetAbilityById);
				}
				return _normalManaDeathAbility;
			}
		}

		public ElementalEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: fullManaDeathAbility_ids
				case 1: {
					this.fullManaDeathAbility_ids = _input.ReadStrings();
					break;
				}
				// field: fullManaEffect_ids
				case 2: {
					this.fullManaEffect_ids = _input.ReadStrings();
					break;
				}
				// field: normalManaDeathAbility_ids
				case 3: {
					this.normalManaDeathAbility_ids = _input.ReadStrings();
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
			// The id arrays are passed to Write with no emptiness check, unlike the optional
			// scalar fields in the other items.
			_output.Write(1, this.fullManaDeathAbility_ids);
			_output.Write(2, this.fullManaEffect_ids);
			_output.Write(3, this.normalManaDeathAbility_ids);
		}
	}
}
