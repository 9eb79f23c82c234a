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

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: min
				case 1: {
					this.min = _input.ReadInt();
					break;
				}
				// field: max
				case 2: {
					this.max = _input.ReadInt();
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
				_output.Write(1, this.min);
			}
			if (this.max != 0) {
				_output.Write(2, this.max);
			}
		}
	}
}
