/*
 * Carries a rooster id and an integer value as fields 1 and 2. Write leaves out an empty id and a
 * zero value, and ReadKey leaves both at their initial values when they are absent, so such values
 * survive a round trip.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RoosterDataTO : RakshaItem {

		// Members
		public string roosterId = "";
		public int roosterValue;

		public RoosterDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: roosterId
				case 1: {
					this.roosterId = _input.ReadString();
					break;
				}
				// field: roosterValue
				case 2: {
					this.roosterValue = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.roosterId)) {
				_output.Write(1, this.roosterId);
			}
			if (this.roosterValue != 0) {
				_output.Write(2, this.roosterValue);
			}
		}
	}
}
