/*
 * Holds the position of one HUD button as a Point2D under key 1. A null point is not written, and
 * any other key on input is skipped so the following keys are still read.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class CanvasHudConfig : RakshaItem {

		// Members
		public Point2D spaceshipButton;

		public CanvasHudConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: spaceshipButton
				case 1: {
					this.spaceshipButton = (Point2D)_input.ReadObject(typeof(Point2D));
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
			if (this.spaceshipButton != null) {
				_output.Write(1, this.spaceshipButton);
			}
		}
	}
}
