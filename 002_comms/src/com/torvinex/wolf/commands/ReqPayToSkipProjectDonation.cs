/*
 * Holds a project template id, a Resource and a seconds count as fields 1 to 3. ReadKey decodes
 * them and Write encodes them under matching numbers, leaving out any field still at its default.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqPayToSkipProjectDonation : RakshaItem {

		// Members
		public string projectTemplateId = "";
		public Resource spent;
		public int secsToFinish;

		public ReqPayToSkipProjectDonation()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: projectTemplateId
				case 1: {
					this.projectTemplateId = _input.ReadString();
					break;
				}
				// field: spent
				case 2: {
					this.spent = (Resource)_input.ReadObject(typeof(Resource));
					break;
				}
				// field: secsToFinish
				case 3: {
					this.secsToFinish = _input.ReadInt();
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
			if (!string.IsNullOrEmpty(this.projectTemplateId)) {
				_output.Write(1, this.projectTemplateId);
			}
			if (this.spent != null) {
				_output.Write(2, this.spent);
			}
			// A zero secsToFinish is never written, so the reader finds no field 3 and keeps the
			// default 0. Zero and absent cannot be told apart on the wire.
			if (this.secsToFinish != 0) {
				_output.Write(3, this.secsToFinish);
			}
		}
	}
}
