/*
 * Holds one list of ability ids, abilitiesOnFinish_ids, under key 1. It exposes them as
 * AbilityTemplate objects looked up in GameConfig and cached.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class DisruptEffect : RakshaItem {

		// Members
		public string[] abilitiesOnFinish_ids = new string[0];

		private AbilityTemplate[] _abilitiesOnFinish;

		[JsonIgnore]
		public AbilityTemplate[] abilitiesOnFinish
		{
			get {
				// Rebuilt when there is no cache or the number of ids changed; otherwise the
				// earlier array is returned as is.
				if (_abilitiesOnFinish == null || _abilitiesOnFinish.Length != abilitiesOnFinish_ids.Length) {
					var _db = GetDb<GameConfig>();
					_abilitiesOnFinish = Array.ConvertAll(abilitiesOnFinish_ids, _db.GetAbilityById);
				}
				return _abilitiesOnFinish;
			}
		}

		public DisruptEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: abilitiesOnFinish_ids
				case 1: {
					this.abilitiesOnFinish_ids = _input.ReadStrings();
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
			_output.Write(1, this.abilitiesOnFinish_ids);
		}
	}
}
