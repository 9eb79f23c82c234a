using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class VillageSnapshotTO : RakshaItem {

		// Members
		public long timestamp;

		public VillageSnapshotTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: timestamp
				case 1: {
					this.timestamp = _input.ReadLong();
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
			if (this.timestamp != 0) {
				_output.Write(1, this.timestamp);
			}
		}
	}
}
