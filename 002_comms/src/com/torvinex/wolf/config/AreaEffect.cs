/*
 * Area effect holding an ordered list of effect template ids on key 1, exposed through effect as
 * EffectTemplate objects resolved from GameConfig.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AreaEffect : RakshaItem {

		// Members
		public string[] effect_ids = new string[0];

		private EffectTemplate[] _effect;

		[JsonIgnore]
		public EffectTemplate[] effect
		{
			get {
				// The resolved array is rebuilt when missing or when its length no longer matches
				// effect_ids, mapping ids one-to-one in order.
				if (_effect == null || _effect.Length != effect_ids.Length) {
					var _db = GetDb<GameConfig>();
					_effect = Array.ConvertAll(effect_ids, _db.GetEffectTemplateById);
				}
				return _effect;
			}
		}

		public AreaEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: effect_ids
				case 1: {
					this.effect_ids = _input.ReadStrings();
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
			_output.Write(1, this.effect_ids);
		}
	}
}
