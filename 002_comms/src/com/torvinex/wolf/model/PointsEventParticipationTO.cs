/*
 * Holds an event id and the points earned in it, exchanged under keys 1 and 2.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class PointsEventParticipationTO : RakshaItem {

		// Members
		public string eventId = "";
		public int points;

		public PointsEventParticipationTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: eventId
				case 1: {
					this.eventId = _input.ReadString();
					break;
				}
				// field: points
				case 2: {
					this.points = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.eventId)) {
				_output.Write(1, this.eventId);
			}
			// Zero points and an empty or null id are omitted. The reader then keeps 0 and an
			// empty string.
			if (this.points != 0) {
				_output.Write(2, this.points);
			}
		}
	}
}
