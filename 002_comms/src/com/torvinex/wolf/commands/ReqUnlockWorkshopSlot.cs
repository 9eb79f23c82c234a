/*
 * Carries two slot counts, one before and one after, as integer keys 1 and 2. ReadKey stores each
 * key it is handed, and Write emits only the counts that are not zero.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUnlockWorkshopSlot : RakshaItem {

		// Members
		public int slotsBefore;
		public int slotsAfter;

		public ReqUnlockWorkshopSlot()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: slotsBefore
				case 1: {
					this.slotsBefore = _input.ReadInt();
					break;
				}
				// field: slotsAfter
				case 2: {
					this.slotsAfter = _input.ReadInt();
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
			// A count of 0 is omitted. The reader sees no key and keeps 0 as the field's default,
			// so the value still comes back the same.
			if (this.slotsBefore != 0) {
				_output.Write(1, this.slotsBefore);
			}
			if (this.slotsAfter != 0) {
				_output.Write(2, this.slotsAfter);
			}
		}
	}
}
