/*
 * Wraps an array of VFXNodeNames at key 1, built by ReadObjects and cast back to the typed array;
 * other keys are skipped.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class VFXNodeConfig : RakshaItem {

		// Members
		public VFXNodeNames[] vfxNodeNames = new VFXNodeNames[0];

		public VFXNodeConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: vfxNodeNames
				case 1: {
					this.vfxNodeNames = (VFXNodeNames[])_input.ReadObjects(typeof(VFXNodeNames));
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
			// The array is passed on every call with no empty or null check, so key 1 is always
			// handed to the output.
			_output.Write(1, this.vfxNodeNames);
		}
	}
}
