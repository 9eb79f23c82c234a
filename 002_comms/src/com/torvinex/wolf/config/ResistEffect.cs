/*
 * Holds a resistance effect: a float modifier, a flag for multiplicative use, and two string lists
 * of resist types and effect stack keys, under keys 1 to 4.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ResistEffect : RakshaItem {

		// Members
		public float modifier;
		public bool multiplicative;
		public string[] resistTypes = new string[0];
		public string[] effectStackKeys = new string[0];

		public ResistEffect()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: modifier
				case 1: {
					this.modifier = _input.ReadFloat();
					break;
				}
				// field: multiplicative
				case 2: {
					this.multiplicative = _input.ReadBool();
					break;
				}
				// field: resistTypes
				case 3: {
					this.resistTypes = _input.ReadStrings();
					break;
				}
				// field: effectStackKeys
				case 4: {
					this.effectStackKeys = _input.ReadStrings();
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
			if (this.modifier != 0) {
				_output.Write(1, this.modifier);
			}
			// multiplicative is written only when true, so false reads back as the default.
			if (this.multiplicative) {
				_output.Write(2, this.multiplicative);
			}
			// Both arrays are written every time, empty or not.
			_output.Write(3, this.resistTypes);
			_output.Write(4, this.effectStackKeys);
		}
	}
}
