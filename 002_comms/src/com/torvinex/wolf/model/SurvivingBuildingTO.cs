/*
 * Pairs a building id with a float health percentage as fields 1 and 2, writing neither when it is
 * empty or exactly 0f.
 */
using System;
using raksha;

namespace com.torvinex.wolf.model
{
	public class SurvivingBuildingTO : RakshaItem {

		// Members
		public string buildingId = "";
		public float healthPercentage;

		public SurvivingBuildingTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadString();
					break;
				}
				// field: healthPercentage
				case 2: {
					this.healthPercentage = _input.ReadFloat();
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
			if (!string.IsNullOrEmpty(this.buildingId)) {
				_output.Write(1, this.buildingId);
			}
			// The test is exact equality, so a health of 0.0001f is still written while 0f and
			// -0f, which compare equal, are both left out.
			if (this.healthPercentage != 0f) {
				_output.Write(2, this.healthPercentage);
			}
		}
	}
}
