/*
 * Reports a harvest from one building: the building id, the harvest time, and the Resource
 * collected as a nested object.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqHarvestResource : RakshaItem {

		// Members
		public int buildingId;
		public long harvestTime;
		public Resource harvested;

		public ReqHarvestResource()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: harvestTime
				case 2: {
					this.harvestTime = _input.ReadLong();
					break;
				}
				// field: harvested
				case 3: {
					// A missing key 3 leaves harvested null rather than an empty Resource.
					this.harvested = (Resource)_input.ReadObject(typeof(Resource));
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
			// A harvest time of zero is dropped like any other default, so the reader cannot tell
			// it apart from an omitted time.
			if (this.harvestTime != 0) {
				_output.Write(2, this.harvestTime);
			}
			if (this.harvested != null) {
				_output.Write(3, this.harvested);
			}
		}
	}
}
