/*
 * Lists active effect ids and maps them on demand to EffectTemplate objects from GameConfig.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BombRunnerEffect : RakshaItem {

		// Members
		public string[] activeEffects_ids = new string[0];

		private EffectTemplate[] _activeEffects;

		[JsonIgnore]
		public EffectTemplate[] activeEffects
		{
			get {
				// The mapped array is rebuilt only when none exists yet or its length differs from
				// activeEffects_ids. Each id then goes through GetEffectTemplateById in order.
				if (_activeEffects == null || _activeEffects.Length != activeEffects_ids.Length) {
					var _db = GetDb<GameConfig>();
					_activeEffects = Array.ConvertAll(activeEffects_ids, _db.GetEffectTemplateById);
				}
				return _activeEffects;
			}
		}

		public BombRunnerEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: activeEffects_ids
				case 1: {
					this.activeEffects_ids = _input.ReadStrings();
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
			// Written under key 1 every time, including when the list is empty.
			_output.Write(1, this.activeEffects_ids);
		}
	}
}
