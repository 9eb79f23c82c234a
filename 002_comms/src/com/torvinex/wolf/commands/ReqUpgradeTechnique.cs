/*
 * Records a technique upgrade for one troop id, with the technique level and step count before and
 * after, as five fields under keys 1 to 5. Each integer is written only when nonzero, and the id
 * only when it is not empty. ReadKey assigns each field on its own, so any subset may arrive.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpgradeTechnique : RakshaItem {

		// Members
		public string troopId = "";
		public int techniqueLevelBefore;
		public int techniqueLevelAfter;
		public int stepsBefore;
		public int stepsAfter;

		public ReqUpgradeTechnique()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: troopId
				case 1: {
					this.troopId = _input.ReadString();
					break;
				}
				// field: techniqueLevelBefore
				case 2: {
					// No relation between the before and after values is enforced here. A level
					// going from 2 to 3 is simply stored as 2 and 3.
					this.techniqueLevelBefore = _input.ReadInt();
					break;
				}
				// field: techniqueLevelAfter
				case 3: {
					this.techniqueLevelAfter = _input.ReadInt();
					break;
				}
				// field: stepsBefore
				case 4: {
					this.stepsBefore = _input.ReadInt();
					break;
				}
				// field: stepsAfter
				case 5: {
					this.stepsAfter = _input.ReadInt();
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
			if (this.techniqueLevelBefore != 0) {
				_output.Write(2, this.techniqueLevelBefore);
			}
			if (this.techniqueLevelAfter != 0) {
				_output.Write(3, this.techniqueLevelAfter);
			}
			if (this.stepsBefore != 0) {
				_output.Write(4, this.stepsBefore);
			}
			if (this.stepsAfter != 0) {
				_output.Write(5, this.stepsAfter);
			}
		}
	}
}
