using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class VFXSetTemplate : RakshaItem {

		// Members
		public VFXTemplate[] vfx = new VFXTemplate[0];

		public VFXSetTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: vfx
				case 1: {
					this.vfx = (VFXTemplate[])_input.ReadObjects(typeof(VFXTemplate));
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
			_output.Write(1, this.vfx);
		}
	}
}
