using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PTProgressItemTO : RakshaItem {

		// Members
		public int fightsRemaining;

		public PTProgressItemTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: fightsRemaining
				case 1: {
					this.fightsRemaining = _input.ReadInt();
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
			if (this.fightsRemaining != 0) {
				_output.Write(1, this.fightsRemaining);
			}
		}
	}
}
