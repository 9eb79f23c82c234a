/*
 * Asks for the projects of an alliance, optionally narrowed to one project template, with a flag
 * for leaderboard data. Empty strings and a false flag are not written.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqGetAllianceProjects : RakshaItem {

		// Members
		public string allianceId = "";
		public string projectTemplateId = "";
		public bool leaderboard;

		public ReqGetAllianceProjects()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: allianceId
				case 1: {
					this.allianceId = _input.ReadString();
					break;
				}
				// field: projectTemplateId
				case 2: {
					this.projectTemplateId = _input.ReadString();
					break;
				}
				// field: leaderboard
				case 3: {
					this.leaderboard = _input.ReadBool();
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
			if (!string.IsNullOrEmpty(this.projectTemplateId)) {
				_output.Write(2, this.projectTemplateId);
			}
			// Only true is sent. A missing key 3 leaves leaderboard false on the reader, which is
			// how a false request is carried.
			if (this.leaderboard) {
				_output.Write(3, this.leaderboard);
			}
		}
	}
}
