/*
 * Holds two float multipliers, walk speed and cast speed, at keys 1 and 2. Unknown keys are
 * skipped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SpeedEffect : RakshaItem {

		// Members
		public float walkSpeedMulti;
		public float castSpeedMulti;

		public SpeedEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: walkSpeedMulti
				case 1: {
					this.walkSpeedMulti = _input.ReadFloat();
					break;
				}
				// field: castSpeedMulti
				case 2: {
					this.castSpeedMulti = _input.ReadFloat();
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
			// A multiplier of 0 is not written and reads back as 0. Omitting it therefore has the
			// same effect as storing an explicit zero.
			if (this.walkSpeedMulti != 0) {
				_output.Write(1, this.walkSpeedMulti);
			}
			if (this.castSpeedMulti != 0) {
				_output.Write(2, this.castSpeedMulti);
			}
		}
	}
}
