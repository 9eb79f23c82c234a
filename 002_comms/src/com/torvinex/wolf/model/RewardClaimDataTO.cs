/*
 * Holds data for claiming a reward from a building: an unsigned building id, its nested Position
 * and a start time.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RewardClaimDataTO : RakshaItem {

		// Members
		public uint buildingId;
		public Position buildingPosition;
		public long startTime;

		public RewardClaimDataTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					// buildingId is unsigned and read with ReadUint, matching the uint Write
					// overload below.
					this.buildingId = _input.ReadUint();
					break;
				}
				// field: buildingPosition
				case 2: {
					this.buildingPosition = (Position)_input.ReadObject(typeof(Position));
					break;
				}
				// field: startTime
				case 3: {
					this.startTime = _input.ReadLong();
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
			if (this.buildingId != 0) {
				_output.Write(1, this.buildingId);
			}
			if (this.buildingPosition != null) {
				// buildingPosition is written only when non-null. When key 2 is absent, the reader
				// leaves it null rather than creating an empty Position.
				_output.Write(2, this.buildingPosition);
			}
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
		}
	}
}
