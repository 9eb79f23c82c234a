/*
 * Serializes a timed point as three floats, x, y and time, under keys 1, 2 and 3. ReadKey assigns
 * the matching field and skips any other key.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TimedPosition : RakshaItem {

		// Members
		public float x;
		public float y;
		public float time;

		public TimedPosition()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: x
				case 1: {
					this.x = _input.ReadFloat();
					break;
				}
				// field: y
				case 2: {
					this.y = _input.ReadFloat();
					break;
				}
				// field: time
				case 3: {
					this.time = _input.ReadFloat();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Each float is written only when it is not 0. For example, x 0, y 2.5 and time 1 emits
		/// keys 2 and 3, and the absent x reads back as the 0 the field starts with.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.x != 0) {
				_output.Write(1, this.x);
			}
			if (this.y != 0) {
				_output.Write(2, this.y);
			}
			if (this.time != 0) {
				_output.Write(3, this.time);
			}
		}
	}
}
