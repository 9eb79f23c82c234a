/*
 * Carries a ReportReason, clide, an alliance id and a NotificationTO as fields 1 to 4. Write omits
 * a default reason, empty strings and a null message, and ReadKey fills members by number.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqReportOffence : RakshaItem {

		// Members
		public ReportReason reason;
		public string clide = "";
		public string allianceId = "";
		public NotificationTO reportedMessage;

		public ReqReportOffence()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: reason
				case 1: {
					// Any int read becomes a ReportReason, because an enum cast performs no
					// validation.
					this.reason = (ReportReason)_input.ReadInt();
					break;
				}
				// field: clide
				case 2: {
					this.clide = _input.ReadString();
					break;
				}
				// field: allianceId
				case 3: {
					this.allianceId = _input.ReadString();
					break;
				}
				// field: reportedMessage
				case 4: {
					this.reportedMessage = (NotificationTO)_input.ReadObject(typeof(NotificationTO));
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
			// A reason equal to default(ReportReason), underlying value 0, is not written, so a
			// reader cannot distinguish it from a missing reason.
			if (this.reason != default(ReportReason)) {
				_output.Write(1, (int)this.reason);
			}
			if (!string.IsNullOrEmpty(this.clide)) {
				_output.Write(2, this.clide);
			}
			if (!string.IsNullOrEmpty(this.allianceId)) {
				_output.Write(3, this.allianceId);
			}
			if (this.reportedMessage != null) {
				_output.Write(4, this.reportedMessage);
			}
		}
	}
}
