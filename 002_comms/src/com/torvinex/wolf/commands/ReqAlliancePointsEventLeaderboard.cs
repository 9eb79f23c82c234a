/*
 * Carries a leaderboard request for one event as numbered fields. ReadKey sets one field for each
 * key it is handed, and Write emits only the fields that differ from their defaults, so an
 * instance that was never set writes nothing and reads back unchanged.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqAlliancePointsEventLeaderboard : RakshaItem {

		// Members
		public string eventId = "";
		public int offset;
		public int count;
		public bool returnMyPosition;

		public ReqAlliancePointsEventLeaderboard()
		{
		}

		/// <summary>
		/// Each key assigns its field directly, so a key that repeats leaves the last value read.
		/// Keys missing from the input keep the initializer defaults.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: eventId
				case 1: {
					this.eventId = _input.ReadString();
					break;
				}
				// field: offset
				case 2: {
					this.offset = _input.ReadInt();
					break;
				}
				// field: count
				case 3: {
					this.count = _input.ReadInt();
					break;
				}
				// field: returnMyPosition
				case 4: {
					this.returnMyPosition = _input.ReadBool();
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
			if (this.offset != 0) {
				_output.Write(2, this.offset);
			}
			if (this.count != 0) {
				_output.Write(3, this.count);
			}
			if (this.returnMyPosition) {
				_output.Write(4, this.returnMyPosition);
			}
		}
	}
}
