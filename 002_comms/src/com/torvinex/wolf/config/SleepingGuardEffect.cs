/*
 * Configures a sleeping guard: an awake range plus two ability ids, one for the sleeping state and
 * one for awaking. Both ids resolve to AbilityTemplate objects through the GameConfig database.
 * Each property has its own cache, refreshed independently when its id changes. Serialization uses
 * keys 1 to 3, with defaults omitted.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class SleepingGuardEffect : RakshaItem {

		// Members
		public float awakeRange;
		/// <summary>
		/// Both ids go through the same GetAbilityById lookup. Only the property each one feeds
		/// differs.
		/// </summary>
		public string sleepingAbility_id = "";
		public string awakingAbility_id = "";

		private AbilityTemplate _sleepingAbility;

		[JsonIgnore]
		public AbilityTemplate sleepingAbility
		{
			get {
				if (_IsPropertyDirty(_sleepingAbility, sleepingAbility_id)) {
					_sleepingAbility = GetDb<GameConfig>().GetAbilityById(sleepingAbility_id);
				}
				return _sleepingAbility;
			}
		}

		private AbilityTemplate _awakingAbility;

		[JsonIgnore]
		public AbilityTemplate awakingAbility
		{
			get {
				if (_IsPropertyDirty(_awakingAbility, awakingAbility_id)) {
					_awakingAbility = GetDb<GameConfig>().GetAbilityById(awakingAbility_id);
				}
				return _awakingAbility;
			}
		}

		public SleepingGuardEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: awakeRange
				case 1: {
					this.awakeRange = _input.ReadFloat();
					break;
				}
				// field: sleepingAbility_id
				case 2: {
					this.sleepingAbility_id = _input.ReadString();
					break;
				}
				// field: awakingAbility_id
				case 3: {
					this.awakingAbility_id = _input.ReadString();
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
			// A float compared with != 0 treats both 0f and -0f as zero, so neither is written. A
			// NaN compares unequal, so it is written.
			if (this.awakeRange != 0) {
				_output.Write(1, this.awakeRange);
			}
			if (!string.IsNullOrEmpty(this.sleepingAbility_id)) {
				_output.Write(2, this.sleepingAbility_id);
			}
			if (!string.IsNullOrEmpty(this.awakingAbility_id)) {
				_output.Write(3, this.awakingAbility_id);
			}
		}
	}
}
