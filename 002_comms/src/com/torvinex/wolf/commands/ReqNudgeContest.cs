/*
 * Nudges a contest identified by three strings: its template id, the contest id and a stage id.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqNudgeContest : RakshaItem {

		// Members
		public string contestTemplateId = "";
		public string contestId = "";
		public string stageId = "";

		public ReqNudgeContest()
		{
		}

		/// <summary>
		/// Keys can arrive in any order, because each case sets only its own field.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: contestTemplateId
				case 1: {
					this.contestTemplateId = _input.ReadString();
					break;
				}
				// field: contestId
				case 2: {
					this.contestId = _input.ReadString();
					break;
				}
				// field: stageId
				case 3: {
					this.stageId = _input.ReadString();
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
			// Each id is written only when it is non-empty. A message with just a template id
			// carries key 1 alone, and the reader leaves contestId and stageId as "".
			if (!string.IsNullOrEmpty(this.contestTemplateId)) {
				_output.Write(1, this.contestTemplateId);
			}
			if (!string.IsNullOrEmpty(this.contestId)) {
				_output.Write(2, this.contestId);
			}
			if (!string.IsNullOrEmpty(this.stageId)) {
				_output.Write(3, this.stageId);
			}
		}
	}
}
