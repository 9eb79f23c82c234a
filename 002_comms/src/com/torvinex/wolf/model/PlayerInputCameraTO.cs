/*
 * Carries a camera x, y, field of view and tick count as one keyed record. Write sends only
 * non-zero fields, and ReadKey fills whichever keys arrive.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PlayerInputCameraTO : RakshaItem {

		// Members
		public float x;
		public float y;
		public float fov;
		/// <summary>
		/// tickCount is unsigned and uses ReadUint, so the two sides must agree on the uint form.
		/// </summary>
		public uint tickCount;

		public PlayerInputCameraTO()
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
				// field: fov
				case 3: {
					this.fov = _input.ReadFloat();
					break;
				}
				// field: tickCount
				case 4: {
					this.tickCount = _input.ReadUint();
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
			// Since -0f equals 0f, a negative zero is not written and reads back as positive zero.
			// NaN compares unequal to zero, so it is written.
			if (this.x != 0f) {
				_output.Write(1, this.x);
			}
			if (this.y != 0f) {
				_output.Write(2, this.y);
			}
			if (this.fov != 0f) {
				_output.Write(3, this.fov);
			}
			if (this.tickCount != 0) {
				_output.Write(4, this.tickCount);
			}
		}
	}
}
