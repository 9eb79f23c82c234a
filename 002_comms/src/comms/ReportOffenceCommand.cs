/*
 * Builds a report about a player or an alliance name and puts it on the session's network queue.
 * When the network later runs the command, Execute copies the prepared report onto the outgoing
 * request.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    /** Command to report about offensive / profane content in a player name or message */
    public class ReportOffenceCommand : WolfServiceCommand
    {
        private ReqReportOffence reportOffence;

        public ReportOffenceCommand()
            : base()
        {
        }

		public static void ReportPlayer(string clide, ReportReason reason, NotificationTO srcNotification)
		{
            ReportOffenceCommand command = new ReportOffenceCommand();
            // The source notification goes with the reason, so the request carries the message
            // that led to the report.
            command.reportOffence = new ReqReportOffence { clide = clide, reason = reason, reportedMessage = srcNotification};
            Session.Instance.Network.Enqueue(command);
        }

		public static void ReportAllianceName(string allianceId)
		{
			ReportOffenceCommand command = new ReportOffenceCommand();
            command.reportOffence = new ReqReportOffence { allianceId = allianceId, reason = ReportReason.ALLIANCENAME };
            Session.Instance.Network.Enqueue(command);
		}

        protected override void Execute(WolfServiceReq req)
        {
            req.reportOffence = reportOffence;
        }
    }
}
