/*
 * Answers a membership application from the player with the given clide. Approve and Decline each
 * queue a command, and Execute copies the decision into the request. Decline also sends its
 * message as the comment.
 */
using com.torvinex.wolf.commands;
namespace comms
{
	public class ApproveMembershipCommand : WolfServiceCommand
	{
		private bool approved;
		private string clide;
		private string message;

		public static void Approve(string clide)
		{
			ApproveMembershipCommand command = new ApproveMembershipCommand()
			{
				clide = clide,
				approved = true,
			};
			Session.Instance.Network.Enqueue(command);
		}

		public static void Decline(string clide, string message)
		{
			ApproveMembershipCommand command = new ApproveMembershipCommand()
			{
				clide = clide,
				approved = false,
				message = message,
			};
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			// For Approve the message is never set, so comment is null.
			req.approveMembership = new ReqApproveMembership()
			{
				clide = clide,
				approved = approved,
				comment = message,
			};
		}
	}

}
