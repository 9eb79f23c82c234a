/*
 * Holds a reflected-damage effect: a percentage, a maximum distance and the damage type names it
 * covers, under keys 1 to 3.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ReflectDmgEffect : RakshaItem {

		// Members
		public float percentage;
		public float maxDistance;
		public string[] damageTypes = new string[0];

		public ReflectDmgEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: percentage
				case 1: {
					this.percentage = _input.ReadFloat();
					break;
				}
				// field: maxDistance
				case 2: {
					this.maxDistance = _input.ReadFloat();
					break;
				}
				// field: damageTypes
				case 3: {
					this.damageTypes = _input.ReadStrings();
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
			// Float fields equal to 0 are omitted and read back as 0; the damageTypes array is
			// always written, even when empty.
			if (this.percentage != 0) {
				_output.Write(1, this.percentage);
			}
			if (this.maxDistance != 0) {
				_output.Write(2, this.maxDistance);
			}
			_output.Write(3, this.damageTypes);
		}
	}
}
