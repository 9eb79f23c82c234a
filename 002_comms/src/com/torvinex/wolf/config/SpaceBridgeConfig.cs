using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class SpaceBridgeConfig : RakshaItem {

		// Members
		public float cameraOffsetX;

		public SpaceBridgeConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: cameraOffsetX
				case 1: {
					this.cameraOffsetX = _input.ReadFloat();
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
			if (this.cameraOffsetX != 0) {
				_output.Write(1, this.cameraOffsetX);
			}
		}
	}
}
