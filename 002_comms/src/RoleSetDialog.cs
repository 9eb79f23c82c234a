using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Gives a role of the player's alliance to a member: the members are listed, and the one chosen
/// gets the role.
/// </summary>
public class RoleSetDialog : BaseDialog
{
	public SAPooledUITable Table;
	public LeaderboardItem MemberPrefab;

	private AllianceRole role;

	public static RoleSetDialog Show(RoleSetDialog prefab, AllianceRole role)
	{
		RoleSetDialog dialog = prefab ? RootUI.AddDialogPrefab<RoleSetDialog>(prefab.gameObject) : null;
		if (dialog)
		{
			dialog.role = role;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			Dialog.Title = AllianceUtils.GetLocalisedRolePlural(role);
		}
		Alliance alliance = Session.Instance.MyAlliance;
		if (alliance != null && Table && MemberPrefab)
		{
			Table.Populate(MemberPrefab, alliance.Members.AllMembers, (item, member) =>
			{
				item.Populate(member, alliance.Members.AllMembers.IndexOf(member));
				item.Clicked -= MemberClicked;
				item.Clicked += MemberClicked;
			});
		}
	}

	/// <summary>
	/// The creator's role is handed on: its holder abdicates to the member chosen.
	/// </summary>
	private void MemberClicked(LeaderboardItem item)
	{
		AllianceMember me = Session.Instance.Profile.AllianceMembership;
		if (item.allianceMember != null && item.allianceMember.Role != role)
		{
			if (role == AllianceUtils.GetCreatorRole() && me != null)
			{
				comms.AbdicateAllianceRoleCommand.CreateAndEnqueue(item.allianceMember, me);
			}
			else
			{
				comms.ChangeAllianceRoleCommand.CreateAndEnqueue(item.allianceMember, role);
			}
		}
		Close();
	}
}
