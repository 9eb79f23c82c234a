/*
 * Carries an int building id and a variant id as fields 1 and 2, read by number and written only
 * when they are non-default.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqSwitchBuildingVariant : RakshaItem {

		// Members
		public int buildingId;
		public string variantId = "";

		public ReqSwitchBuildingVariant()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: variantId
				case 2: {
					this.variantId = _input.ReadString();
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
			// A buildingId of 0 is not written, so a reader cannot tell 0 from absent.
			if (this.buildingId != 0) {
				_output.Write(1, this.buildingId);
			}
			if (!string.IsNullOrEmpty(this.variantId)) {
				_output.Write(2, this.variantId);
			}
		}
	}
}
