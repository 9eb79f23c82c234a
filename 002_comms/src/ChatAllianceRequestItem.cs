/*
 * Set fills the row from a membership notification. It shows approve and decline only while the
 * membership is pending approval and the user has not answered yet. Answer marks the notification
 * as responded, sends approve or decline for the request's clide, and hides both buttons.
 */
using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// A request to join the alliance in its chat: the request's text, and approve and decline
/// buttons while it waits for an answer.
/// </summary>
public class ChatAllianceRequestItem : MonoBehaviour
{
	public UILabel MessageLabel;
	public UILabel TimeLabel;
	public ButtonSymbol ApproveButton;
	public ButtonSymbol DeclineButton;

	private AllianceMembershipNotification request;

	public void Set(AllianceMembershipNotification request)
	{
		this.request = request;
		PopulateUtil.Populate(MessageLabel, request.GetDisplayString());
		request.PopulateTimeAgo(TimeLabel);
		// Both conditions are needed, because Answer changes only UserResponded and leaves the
		// membership status at PENDING_APPROVAL. Setting this same notification again therefore
		// shows no buttons.
		bool pending = request.membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.PENDING_APPROVAL && !request.UserResponded;
		if (ApproveButton)
		{
			ApproveButton.gameObject.SetActive(pending);
			ApproveButton.ResetOnClick(b => Answer(true));
		}
		if (DeclineButton)
		{
			DeclineButton.gameObject.SetActive(pending);
			DeclineButton.ResetOnClick(b => Answer(false));
		}
	}

	private void Answer(bool approve)
	{
		request.UserResponded = true;
		if (approve)
		{
			comms.ApproveMembershipCommand.Approve(request.membership.clide);
		}
		else
		{
			comms.ApproveMembershipCommand.Decline(request.membership.clide, string.Empty);
		}
		GameObjectUtils.SetActiveIfExists(ApproveButton, false);
		GameObjectUtils.SetActiveIfExists(DeclineButton, false);
	}
}
