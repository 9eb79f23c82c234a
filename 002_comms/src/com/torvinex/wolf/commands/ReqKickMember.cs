/*
 * Removes the member identified by clide, with an optional comment, as two string fields that are
 * left out when null or empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqKickMember : RakshaItem {

		// Members
		public string clide = "";
		public string comment = "";

		public ReqKickMember()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: clide
				case 1: {
					this.clide = _input.ReadString();
					break;
				}
				// field: comment
				case 2: {
					// The comment is kept as whatever text arrives, and a missing key 2 leaves it
					// as "".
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
			if (!string.IsNullOrEmpty(this.comment)) {
				_output.Write(2, this.comment);
			}
		}
	}
}
