/*
 * Carries an alliance id and a free-text comment as string fields 1 and 2, read by number and
 * written only when non-empty.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqRequestMembership : RakshaItem {

		// Members
		public string allianceId = "";
		public string comment = "";

		public ReqRequestMembership()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: allianceId
				case 1: {
					this.allianceId = _input.ReadString();
					break;
				}
				// field: comment
				case 2: {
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
			if (!string.IsNullOrEmpty(this.allianceId)) {
				_output.Write(1, this.allianceId);
			}
			// An empty comment is dropped, and the reader keeps its initial empty string.
			if (!string.IsNullOrEmpty(this.comment)) {
				_output.Write(2, this.comment);
			}
		}
	}
}
