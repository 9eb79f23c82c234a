using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class FeatureFlags : RakshaItem {

		// Members
		public bool battleStones;

		public FeatureFlags()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: battleStones
				case 1: {
					this.battleStones = _input.ReadBool();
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
			if (this.battleStones) {
				_output.Write(1, this.battleStones);
			}
		}
	}
}
