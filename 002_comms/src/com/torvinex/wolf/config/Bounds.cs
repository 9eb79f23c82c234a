/*
 * Stores a min and a size, each a Point2D, for the keyed wire format.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class Bounds : RakshaItem {

		// Members
		public Point2D min;
		public Point2D size;

		public Bounds()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: min
				case 1: {
					this.min = (Point2D)_input.ReadObject(typeof(Point2D));
					break;
				}
				// field: size
				case 2: {
					this.size = (Point2D)_input.ReadObject(typeof(Point2D));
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
			// Neither point has an initializer, so a point missing from the input stays null and
			// Write then skips its key.
			if (this.min != null) {
				_output.Write(1, this.min);
			}
			if (this.size != null) {
				_output.Write(2, this.size);
			}
		}
	}
}
