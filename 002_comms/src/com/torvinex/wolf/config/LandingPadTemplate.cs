/*
 * Landing pad layout data: its bounds plus two timed paths, launch and holdingToLand, each read as
 * a nested object by type under keys 1 to 3.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class LandingPadTemplate : RakshaItem {

		// Members
		public Bounds bounds;
		public TimedPath launch;
		public TimedPath holdingToLand;

		public LandingPadTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: bounds
				case 1: {
					this.bounds = (Bounds)_input.ReadObject(typeof(Bounds));
					break;
				}
				// field: launch
				case 2: {
					this.launch = (TimedPath)_input.ReadObject(typeof(TimedPath));
					break;
				}
				// field: holdingToLand
				case 3: {
					this.holdingToLand = (TimedPath)_input.ReadObject(typeof(TimedPath));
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
			// A null object is not written, so missing bounds or a missing path reads back as null
			// and callers must allow for that.
			if (this.bounds != null) {
				_output.Write(1, this.bounds);
			}
			if (this.launch != null) {
				_output.Write(2, this.launch);
			}
			if (this.holdingToLand != null) {
				_output.Write(3, this.holdingToLand);
			}
		}
	}
}
