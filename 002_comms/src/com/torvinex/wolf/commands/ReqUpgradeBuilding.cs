/*
 * Describes a building upgrade under keys 1 to 4: an integer building id, a target template id
 * string, a long start time and an array of Resource costs. ReadKey fills whichever keys arrive.
 * Write emits each field only when it differs from its default.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpgradeBuilding : RakshaItem {

		// Members
		public int buildingId;
		public string upgradeTargetTemplateId = "";
		public long startTime;
		public Resource[] costs = new Resource[0];

		public ReqUpgradeBuilding()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: upgradeTargetTemplateId
				case 2: {
					this.upgradeTargetTemplateId = _input.ReadString();
					break;
				}
				// field: startTime
				case 3: {
					this.startTime = _input.ReadLong();
					break;
				}
				// field: costs
				case 4: {
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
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
			// An id of 0 is omitted. The reader's default is also 0, so the value survives the
			// round trip.
			if (this.buildingId != 0) {
				_output.Write(1, this.buildingId);
			}
			if (!string.IsNullOrEmpty(this.upgradeTargetTemplateId)) {
				_output.Write(2, this.upgradeTargetTemplateId);
			}
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
			// Null and empty cost arrays both write nothing.
			if (this.costs != null && this.costs.Length > 0) {
				_output.Write(4, this.costs);
			}
		}
	}
}
