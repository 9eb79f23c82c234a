/*
 * Holds a list of timing entries and a list of fallback ability ids. It reads and writes them by
 * numbered key through ProtoInput and ProtoOutput, and turns the ids into AbilityTemplate objects
 * from the GameConfig database on demand.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TimedAbilityEffect : RakshaItem {

		// Members
		public TimedAbilityEffectTiming[] timings = new TimedAbilityEffectTiming[0];
		public string[] fallbackAbility_ids = new string[0];

		private AbilityTemplate[] _fallbackAbility;

		[JsonIgnore]
		public AbilityTemplate[] fallbackAbility
		{
			get {
				// The resolved array is rebuilt only when it is missing or its length differs from
				// fallbackAbility_ids. Replacing ids with the same number of ids keeps the earlier
				// objects.
				if (_fallbackAbility == null || _fallbackAbility.Length != fallbackAbility_ids.Length) {
					var _db = GetDb<GameConfig>();
					_fallbackAbility = Array.ConvertAll(fallbackAbility_ids, _db.GetAbilityById);
				}
				return _fallbackAbility;
			}
		}

		public TimedAbilityEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: timings
				case 1: {
					this.timings = (TimedAbilityEffectTiming[])_input.ReadObjects(typeof(TimedAbilityEffectTiming));
					break;
				}
				// field: fallbackAbility_ids
				case 2: {
					this.fallbackAbility_ids = _input.ReadStrings();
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
			_output.Write(1, this.timings);
			_output.Write(2, this.fallbackAbility_ids);
		}
	}
}
