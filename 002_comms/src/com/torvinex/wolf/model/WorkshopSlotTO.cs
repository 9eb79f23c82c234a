using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class WorkshopSlotTO : RakshaItem {

		// Members
		public string troopId = "";

		public WorkshopSlotTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.troopId)) {
				_output.Write(1, this.troopId);
			}
		}
	}
}
