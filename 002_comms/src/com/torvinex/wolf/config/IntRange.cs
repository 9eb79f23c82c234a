/*
 * Integer range with min and max, read and written through the Z variants of the int calls, which
 * must stay paired on both sides.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class IntRange : RakshaItem {

		// Members
		public int min;
		public int max;

		public IntRange()
		{
		}

		/// <summary>
		/// Both ends count: with min 3 and max 5, values 3, 4 and 5 pass and 6 fails; if min
		/// exceeds max, no value passes.
		/// </summary>
		public bool InRangeInclusive(int value)
		{
			return value >= min && value <= max;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: min
				case 1: {
					this.min = _input.ReadIntZ();
					break;
				}
				// field: max
				case 2: {
					this.max = _input.ReadIntZ();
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
			if (this.min != 0) {
				_output.WriteZ(1, this.min);
			}
			if (this.max != 0) {
				_output.WriteZ(2, this.max);
			}
		}
	}
}
