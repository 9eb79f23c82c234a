/*
 * Holds a list of ability ids and resolves them on demand into AbilityTemplate objects through the
 * GameConfig lookup; only the ids are read from and written to the stream.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AbilityOnDestroyEffect : RakshaItem {

		// Members
		public string[] abilities_ids = new string[0];

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get {
				// The cache is rebuilt only when it is null or the id count changes, so swapping
				// in a new array of the same length keeps the old templates.
				if (_abilities == null || _abilities.Length != abilities_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilities = Array.ConvertAll(abilities_ids, _db.GetAbilityById);
				}
				return _abilities;
			}
		}

		public AbilityOnDestroyEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: abilities_ids
				case 1: {
					this.abilities_ids = _input.ReadStrings();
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
		}
	}
}
