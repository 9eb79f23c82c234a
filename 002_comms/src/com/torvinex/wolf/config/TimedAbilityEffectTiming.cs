/*
 * Describes one timing step: a minimum time, the abilities to use, and how many targets with which
 * flags and range they may take. ReadKey fills the fields from keys 1–5 and Write emits them back.
 * The abilities property resolves the id strings on demand through GameConfig.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TimedAbilityEffectTiming : RakshaItem {

		// Members
		public float minTime;
		public string[] abilities_ids = new string[0];
		public uint targetableCount;
		public string[] targetableFlags = new string[0];
		public float targetableRange;

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get {
				// The cache is rebuilt only when it is null or its length no longer matches
				// abilities_ids. Edits that keep the same count return the old objects.
				if (_abilities == null || _abilities.Length != abilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilities = Array.ConvertAll(abilities_ids, _db.GetAbilityById);
				}
				return _abilities;
			}
		}

		public TimedAbilityEffectTiming()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: minTime
				case 1: {
					this.minTime = _input.ReadFloat();
					break;
				}
				// field: abilities_ids
				case 2: {
					this.abilities_ids = _input.ReadStrings();
					break;
				}
				// field: targetableCount
				case 3: {
					this.targetableCount = _input.ReadUint();
					break;
				}
				// field: targetableFlags
				case 4: {
					this.targetableFlags = _input.ReadStrings();
					break;
				}
				// field: targetableRange
				case 5: {
					this.targetableRange = _input.ReadFloat();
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
			// Scalars are written only when non-zero, so a zero reads back as the field default.
			// The two string arrays are always written.
			if (this.minTime != 0) {
				_output.Write(1, this.minTime);
			}
			_output.Write(2, this.abilities_ids);
			if (this.targetableCount != 0) {
				_output.Write(3, this.targetableCount);
			}
			_output.Write(4, this.targetableFlags);
			if (this.targetableRange != 0) {
				_output.Write(5, this.targetableRange);
			}
		}
	}
}
