/*
 * Records a building's changing state: work start and finish times, an upgrade target id, a
 * removal flag, harvest and charge times, an assigned troop id, a variant and a charge count. Each
 * field has its own key, and only non-default values are written, so a freshly constructed
 * BuildingState writes nothing.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BuildingState : RakshaItem {

		// Members
		public long workStartTime;
		public long workFinishTime;
		/// <summary>
		/// Kept as a plain string with no lookup property, unlike the id fields of the template
		/// classes.
		/// </summary>
		public string upgradeTarget_id = "";
		public bool removing;
		public long lastHarvestTime;
		public string assignedTroop_id = "";
		public string variant = "";
		public int charges;
		public long chargedTime;

		public BuildingState()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: workStartTime
				case 1: {
					this.workStartTime = _input.ReadLong();
					break;
				}
				// field: workFinishTime
				case 2: {
					this.workFinishTime = _input.ReadLong();
					break;
				}
				// field: upgradeTarget_id
				case 3: {
					this.upgradeTarget_id = _input.ReadString();
					break;
				}
				// field: removing
				case 4: {
					this.removing = _input.ReadBool();
					break;
				}
				// field: lastHarvestTime
				case 5: {
					this.lastHarvestTime = _input.ReadLong();
					break;
				}
				// field: assignedTroop_id
				case 6: {
					this.assignedTroop_id = _input.ReadString();
					break;
				}
				// field: variant
				case 7: {
					this.variant = _input.ReadString();
					break;
				}
				// field: charges
				case 8: {
					this.charges = _input.ReadInt();
					break;
				}
				// field: chargedTime
				case 9: {
					this.chargedTime = _input.ReadLong();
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
			if (this.workStartTime != 0) {
				_output.Write(1, this.workStartTime);
			}
			if (this.workFinishTime != 0) {
				_output.Write(2, this.workFinishTime);
			}
			if (!string.IsNullOrEmpty(this.upgradeTarget_id)) {
				_output.Write(3, this.upgradeTarget_id);
			}
			// removing is written only when true, so false and a missing key read back the same.
			if (this.removing) {
				_output.Write(4, this.removing);
			}
			if (this.lastHarvestTime != 0) {
				_output.Write(5, this.lastHarvestTime);
			}
			if (!string.IsNullOrEmpty(this.assignedTroop_id)) {
				_output.Write(6, this.assignedTroop_id);
			}
			if (!string.IsNullOrEmpty(this.variant)) {
				_output.Write(7, this.variant);
			}
			// A charge count of 0 is not written, and a reader without key 8 gets 0.
			if (this.charges != 0) {
				_output.Write(8, this.charges);
			}
			if (this.chargedTime != 0) {
				_output.Write(9, this.chargedTime);
			}
		}
	}
}
