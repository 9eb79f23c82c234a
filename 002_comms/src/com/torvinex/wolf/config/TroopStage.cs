using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class TroopStage : RakshaItem {

		// Members
		public long upgradeTimeSeconds;

		public TroopStage()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: upgradeTimeSeconds
				case 1: {
					this.upgradeTimeSeconds = _input.ReadLong();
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
			if (this.upgradeTimeSeconds != 0) {
				_output.Write(1, this.upgradeTimeSeconds);
			}
		}
	}
}
