using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class InventoryItemTO : RakshaItem {

		// Members
		public int count;

		public InventoryItemTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: count
				case 1: {
					this.count = _input.ReadInt();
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
			if (this.count != 0) {
				_output.Write(1, this.count);
			}
		}
	}
}
