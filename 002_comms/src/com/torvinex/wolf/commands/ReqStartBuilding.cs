/*
 * Carries a template id, an int building id and int x and y values as fields 1 to 4. Each field is
 * written only when it differs from its default.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqStartBuilding : RakshaItem {

		// Members
		public string templateId = "";
		public int buildingId;
		public int x;
		public int y;

		public ReqStartBuilding()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: templateId
				case 1: {
					this.templateId = _input.ReadString();
					break;
				}
				// field: buildingId
				case 2: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: x
				case 3: {
					this.x = _input.ReadInt();
					break;
				}
				// field: y
				case 4: {
					this.y = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.templateId)) {
				_output.Write(1, this.templateId);
			}
			if (this.buildingId != 0) {
				_output.Write(2, this.buildingId);
			}
			// x and y are each dropped when zero. For example, x=0, y=5 writes only field 4, and
			// the reader keeps x at 0, so the values still come back intact.
			if (this.x != 0) {
				_output.Write(3, this.x);
			}
			if (this.y != 0) {
				_output.Write(4, this.y);
			}
		}
	}
}
