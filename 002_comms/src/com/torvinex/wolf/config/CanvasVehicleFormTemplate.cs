/*
 * Carries one flag, ignoresBuildings, as key 1. ReadKey reads it with ReadBool and skips any other
 * key.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class CanvasVehicleFormTemplate : RakshaItem {

		// Members
		public bool ignoresBuildings;

		public CanvasVehicleFormTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: ignoresBuildings
				case 1: {
					this.ignoresBuildings = _input.ReadBool();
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
			// False is both the starting value and the unwritten state, so only true reaches the
			// output.
			if (this.ignoresBuildings) {
				_output.Write(1, this.ignoresBuildings);
			}
		}
	}
}
