/*
 * Keeps one troop's progress as fields 1 to 6: its id, xp, technique level and step, an upgrade
 * stage start time and an assigned building id. ReadKey sets the field for each key it is handed
 * and skips others. Write emits only the fields not at their defaults.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class TroopLevelTO : RakshaItem {

		// Members
		public string troopId = "";
		public int xp;
		public int techniqueLevel;
		public int techniqueStep;
		/// <summary>
		/// Read and written as a long (field 5) while the other numbers go as ints; a zero time is
		/// not sent.
		/// </summary>
		public long upgradeStageStartTime;
		/// <summary>
		/// Although it is called an id, it is an int, and 0 is never written, so 0 and absent read
		/// back alike.
		/// </summary>
		public int assignedBuildingId;

		public TroopLevelTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: xp
				case 2: {
					this.xp = _input.ReadInt();
					break;
				}
				// field: techniqueLevel
				case 3: {
					this.techniqueLevel = _input.ReadInt();
					break;
				}
				// field: techniqueStep
				case 4: {
					this.techniqueStep = _input.ReadInt();
					break;
				}
				// field: upgradeStageStartTime
				case 5: {
					this.upgradeStageStartTime = _input.ReadLong();
					break;
				}
				// field: assignedBuildingId
				case 6: {
					this.assignedBuildingId = _input.ReadInt();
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
			if (this.xp != 0) {
				_output.Write(2, this.xp);
			}
			if (this.techniqueLevel != 0) {
				_output.Write(3, this.techniqueLevel);
			}
			if (this.techniqueStep != 0) {
				_output.Write(4, this.techniqueStep);
			}
			if (this.upgradeStageStartTime != 0) {
				_output.Write(5, this.upgradeStageStartTime);
			}
			if (this.assignedBuildingId != 0) {
				_output.Write(6, this.assignedBuildingId);
			}
		}
	}
}
