using UnityEngine;
using com.torvinex.wolf.commands;

/// <summary>
/// What can be done about a chat message's sender, shown beside the message: visit their base,
/// report them, or just close.
/// </summary>
public class ChatMessageContextOverlay : MonoBehaviour
{
	public ButtonSymbol VisitButton;
	public ButtonSymbol ReportButton;

	private string clide;
	private NotificationTO source;

	public void Set(Transform anchor, string clide, NotificationTO source)
	{
		this.clide = clide;
		this.source = source;
		if (anchor)
		{
			transform.position = anchor.position;
		}
		if (VisitButton)
		{
			VisitButton.ResetOnClick(b => VisitClicked());
		}
		if (ReportButton)
		{
			ReportButton.gameObject.SetActive(ReportDialog.Supported());
			ReportButton.ResetOnClick(b => ReportClicked());
		}
	}

	void OnClick()
	{
		Destroy(gameObject);
	}

	private void VisitClicked()
	{
		Destroy(gameObject);
		comms.GetPlayerCommand.StartVisitCoroutine(clide);
	}

	private void ReportClicked()
	{
		Destroy(gameObject);
		ReportDialog.Show(ReportDialog.ReportType.Player, clide, source);
	}
}
