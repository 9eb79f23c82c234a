/*
 * Holds a membership decision for the member named by clide, with an optional comment, and
 * round-trips it through numbered fields that are left out when empty or false.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqApproveMembership : RakshaItem {

		// Members
		public string clide = "";
		public bool approved;
		public string comment = "";

		public ReqApproveMembership()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: clide
				case 1: {
					this.clide = _input.ReadString();
					break;
				}
				// field: approved
				case 2: {
					this.approved = _input.ReadBool();
					break;
				}
				// field: comment
				case 3: {
					this.comment = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(1, this.clide);
			}
			// A false approval is never written, so the reader finds no key 2 and keeps approved
			// at its default of false; a refusal travels as the absence of the field.
			if (this.approved) {
				_output.Write(2, this.approved);
			}
			if (!string.IsNullOrEmpty(this.comment)) {
				_output.Write(3, this.comment);
			}
		}
	}
}
