/*
 * Holds the settings for one technique level: the level number, an offensive power boost and an
 * optional nested CastModifier, at keys 1 to 3. Unknown keys are skipped. Write omits zeros and a
 * null modifier.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TechniqueLevelTemplate : RakshaItem {

		// Members
		public int level;
		public float offensivePowerBoost;
		/// <summary>
		/// modifier is stored inline as a nested object rather than as an id to look up, so it is
		/// read with ReadObject and written whole.
		/// </summary>
		public CastModifier modifier;

		public TechniqueLevelTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: level
				case 1: {
					this.level = _input.ReadInt();
					break;
				}
				// field: offensivePowerBoost
				case 2: {
					this.offensivePowerBoost = _input.ReadFloat();
					break;
				}
				// field: modifier
				case 3: {
					this.modifier = (CastModifier)_input.ReadObject(typeof(CastModifier));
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
			if (this.level != 0) {
				_output.Write(1, this.level);
			}
			if (this.offensivePowerBoost != 0) {
				_output.Write(2, this.offensivePowerBoost);
			}
			if (this.modifier != null) {
				_output.Write(3, this.modifier);
			}
		}
	}
}
