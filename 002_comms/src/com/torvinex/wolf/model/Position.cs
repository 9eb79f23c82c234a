using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class Position : RakshaItem {

		// Members
		public int x;
		public int y;

		public Position()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: x
				case 1: {
					this.x = _input.ReadInt();
					break;
				}
				// field: y
				case 2: {
					this.y = _input.ReadInt();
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
			if (this.x != 0) {
				_output.Write(1, this.x);
			}
			if (this.y != 0) {
				_output.Write(2, this.y);
			}
		}
	}
}
