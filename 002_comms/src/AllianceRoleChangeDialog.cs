/*
 * Each public Show method builds a headline and a body through Lang.Tran, then passes them to the
 * private Show, which creates the prefab and fills the labels and the emblem. Methods that take a
 * membership notification use its language tag dictionary, so placeholders such as [allianceName]
 * and [role] come from it. The other methods pass the alliance name as a single [alliance] tag.
 * When the dialog instance is missing, the private Show returns it unfilled.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Tells the player about a change of their place in an alliance: a request sent, joining, a new
/// role, being removed or leaving; with the alliance's flag.
/// </summary>
public class AllianceRoleChangeDialog : BaseDialog
{
	private const string PrefabId = "UI/AllianceRoleChangeDialog";

	public UILabel HeadlineLabel;
	public UILabel BodyLabel;
	public EmblemSymbol Emblem;

	public static AllianceRoleChangeDialog ShowRequest(string allianceName, AllianceFlag flag)
	{
		return Show(Lang.Tran("alliance-request-sent-title", "Request Sent"),
			Lang.Tran("alliance-request-sent", "alliance", allianceName, "Your request to join [alliance] has been sent."), flag);
	}

	public static AllianceRoleChangeDialog ShowJoined(AllianceMembershipNotification notification)
	{
		Dictionary<string, string> tags = notification.CreateLangDict();
		return Show(Lang.Tran("alliance-joined-title", tags, "Welcome!"),
			Lang.Tran("alliance-joined", tags, "You have joined [allianceName]."), notification.membership.allianceFlag);
	}

	public static AllianceRoleChangeDialog ShowRoleChanged(AllianceMembershipNotification notification)
	{
		Dictionary<string, string> tags = notification.CreateLangDict();
		return Show(Lang.Tran("alliance-role-changed-title", tags, "New Role"),
			Lang.Tran("alliance-role-changed", tags, "You are now a [role] of [allianceName]."), notification.membership.allianceFlag);
	}

	public static AllianceRoleChangeDialog ShowKicked(AllianceMembershipNotification notification, string allianceName, AllianceFlag flag, string comment)
	{
		Dictionary<string, string> tags = notification.CreateLangDict();
		// Adds the given name under "alliance" to the notification's tags, replacing any existing
		// entry, so [alliance] in the text shows this name.
		tags["alliance"] = allianceName;
		string body = Lang.Tran("alliance-kicked", tags, "You have been removed from [alliance].");
		// A non-empty comment is added on a new line after the translated text, e.g. "You have
		// been removed from X." followed by the comment. A null or empty comment adds nothing.
		if (!string.IsNullOrEmpty(comment))
		{
			body += "\n" + comment;
		}
		return Show(Lang.Tran("alliance-kicked-title", tags, "Removed"), body, flag);
	}

	public static AllianceRoleChangeDialog ShowLeave(string allianceName, AllianceFlag flag)
	{
		return Show(Lang.Tran("alliance-left-title", "Farewell"),
			Lang.Tran("alliance-left", "alliance", allianceName, "You have left [alliance]."), flag);
	}

	private static AllianceRoleChangeDialog Show(string headline, string body, AllianceFlag flag)
	{
		AllianceRoleChangeDialog dialog = RootUI.AddDialogPrefab<AllianceRoleChangeDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			PopulateUtil.Activate(dialog.HeadlineLabel, headline);
			PopulateUtil.Activate(dialog.BodyLabel, body);
			// The emblem is set up only if the prefab has one, and the flag is passed on as given.
			if (dialog.Emblem)
			{
				dialog.Emblem.Setup(flag);
			}
		}
		return dialog;
	}
}
